/*
 * Visitor that shuts down created desktop objects. It first passes itself to the object's Iterate
 * and then calls ShortShutdown; objects that are not created are left untouched.
 */
namespace Callalor.DDP.DesktopObjects.Visitors {

	public class ShutdownVisitor : IDesktopObjectVisitor {

		#region Constructors
		/// <summary>
		///		Constructs an instance of <see cref="ShutdownVisitor"/>.

		/// </summary>
		protected internal ShutdownVisitor() {
		}
		#endregion

		#region IDesktopObjectVisitor Members
		public void Visit(DesktopObject desktopObject) {
			if(desktopObject.IsCreated) {
			
				// Iterate runs before ShortShutdown, so whatever it visits shuts down before this
				// object does.
				desktopObject.Iterate(this, false);

				desktopObject.ShortShutdown();
			}
		}

		#endregion
	}
}
