/*
 * Typed collection of Statusbar objects over DesktopObjectCollection. Its indexers cast what the
 * base lookups return to Statusbar, and Add hands items to AddObject. When the collection is read
 * from XML, every child element is treated as a Statusbar.
 */
namespace Callalor.DDP.DesktopObjects.Statusbar {
	using System;

	using Callalor.DDP.DesktopObjects.Collections;

	public class StatusbarCollection : DesktopObjectCollection {

		#region Constructors
		/// <summary>
		///		Constructs an instance of <see cref="StatusbarCollection"/>.

		/// </summary>
		protected internal StatusbarCollection (DesktopObject parent)
			: base (parent) {
		}

		/// <summary>
		///		Constructs an instance of <see cref="StatusbarCollection"/>.

		/// </summary>
		protected internal StatusbarCollection (DesktopObject parent, string name)
			: base (parent, name) {
		}
		#endregion

		#region Public access
		public new Statusbar this[int index] {
			get {
				// The cast throws InvalidCastException if the stored item is not a Statusbar.
				return (Statusbar) base[index];
			}
		}

		public new Statusbar this[string key] {
			get {
				return (Statusbar) base[key];
			}
		}
		#endregion

		#region Public methods
		public void Add (Statusbar newObject) {
			AddObject(newObject);
		}

		/// <summary>
		/// The element name is ignored, so any child element is created as a Statusbar.
		/// </summary>
		protected internal override Type GetChildType (string elementName) {
			return typeof(Statusbar);
		}

		protected internal override string GetXmlElement () {
			return typeof(StatusbarCollection).Name;
		}
		#endregion
	}
}
