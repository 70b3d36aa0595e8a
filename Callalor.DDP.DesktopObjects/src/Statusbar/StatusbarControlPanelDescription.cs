/*
 * Statusbar panel description that holds a reference to a hosted control description, named
 * "WindowHostedControl", and offers four events around creating and destroying that control. The
 * protected On methods raise them, so only this class or derived types can fire them. The
 * before-create and destroyed events carry null as the control. The created and before-destroy
 * events carry the control instance as an object.
 */
using System.Xml;

using Callalor.DDP.DesktopObjects.HostedControls;

namespace Callalor.DDP.DesktopObjects.Statusbar {

	public class StatusbarControlPanelDescription : StatusbarPanelDescription {

		#region Events
		public event StatusbarControlPanelDescriptionEventHandler HostedControlDestroyed;

		public event StatusbarControlPanelDescriptionEventHandler BeforeHostedControlDestroy;

		public event StatusbarControlPanelDescriptionEventHandler HostedControlCreated;

		public event StatusbarControlPanelDescriptionEventHandler BeforeHostedControlCreate;
		#endregion

		#region Member variables
		private readonly HostedControlDescriptionReference _hostedControl;
		#endregion

		#region Constructors
		/// <summary>
		///		Constructs an instance of <see cref="StatusbarControlPanelDescription"/>.

		/// </summary>
		protected internal StatusbarControlPanelDescription() {
			// The reference is created once with this object as owner; the field is readonly, so
			// it is never replaced.
			_hostedControl = new HostedControlDescriptionReference(this, "WindowHostedControl");
		}
		#endregion

		#region Public Methods
		public HostedControlDescriptionReference HostedControl {
			get {
				return _hostedControl;
			}
		}
		#endregion

		#region Protected methods
		protected internal override string GetXmlElement() {
			return "StatusbarControlPanelDescription";
		}

		/// <summary>
		/// Base attributes are written first, then the child list properties; this class adds no
		/// attributes of its own.
		/// </summary>
		protected internal override void WriteProperties(XmlWriter xmlWriter) {
			base.WriteProperties(xmlWriter);

			base.WriteChildListProperties(xmlWriter);
		}

        protected internal override bool HasPropertiesToWrite()
        {
            // The field is set in the constructor and is readonly, so this returns true for every
            // constructed instance.
            return _hostedControl != null;
        }
		#endregion

		#region Private methods
		protected virtual void OnBeforeHostedControlCreate() {
			if(BeforeHostedControlCreate != null) {
				// No control instance is passed before creation, so handlers receive null in
				// InnerControl.
				BeforeHostedControlCreate(this, new StatusbarControlPanelEventArgs(null));
			}
		}

		protected virtual void OnHostedControlCreated(object control) {
			if(HostedControlCreated != null) {
				HostedControlCreated(this, new StatusbarControlPanelEventArgs(control));
			}
		}

		protected virtual void OnBeforeHostedControlDestroy(object control) {
			if(BeforeHostedControlDestroy != null) {
				BeforeHostedControlDestroy(this, new StatusbarControlPanelEventArgs(control));
			}
		}

		protected virtual void OnHostedControlDestroyed() {
			if(HostedControlDestroyed != null) {
				// After destruction no instance is passed, so handlers receive null in
				// InnerControl.
				HostedControlDestroyed(this, new StatusbarControlPanelEventArgs(null));
			}
		}
		#endregion
	}
}
