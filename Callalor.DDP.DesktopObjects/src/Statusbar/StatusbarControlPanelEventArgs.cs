/*
 * Event data carrying a statusbar panel's hosted control as a plain object, which may be null; it
 * is set once in the constructor and read through InnerControl.
 */
namespace Callalor.DDP.DesktopObjects.Statusbar {
	using System;

	public class StatusbarControlPanelEventArgs : EventArgs {

		private readonly object _instantiatedControl;

		#region Constructors
		/// <summary>
		///		Constructs an instance of <see cref="StatusbarControlPanelEventArgs"/>.

		/// </summary>
		public StatusbarControlPanelEventArgs(object control) {
			_instantiatedControl = control;
		}
		#endregion

		#region Public Members
		public object InnerControl {
			get { return _instantiatedControl; }
		}
		#endregion
	}
}
