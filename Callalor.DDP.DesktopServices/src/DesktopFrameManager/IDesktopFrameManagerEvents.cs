using System;
using Callalor.DDP.BaseUtils.NativeImplementation;

namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
	/// <summary>
	/// This interface defines the events that the IDesktopFrameManager dispatches for
	/// DDP desktops, such as the desktop style changed event.
	/// </summary>
	public interface IDesktopFrameManagerEvents
	{
		/// <summary>
		/// Fired when the desktop style is changed.
		/// </summary>
		void DesktopFrameStyleChanged(object sender, DesktopFrameStyleChangedEventArgs args);
		
		/// <summary>
		/// Fired when the desktop queries whether it is alright to close down.
		/// </summary>
		void DesktopQueryClose(object sender, DesktopQueryCloseEventArgs args);

		/// <summary>
		/// Fired when the bounds of the desktop window changed.
		/// </summary>
		void DesktopBoundsChanged(object sender, EventArgs args);

		/// <summary>
		/// The the title of the desktop window changed.
		/// </summary>
		void FrameWindowTitleChanged(object sender, EventArgs args);
		
		/// <summary>
		/// The desktop has started.
		/// </summary>
		void DesktopStarted(object sender, EventArgs args);
		
		/// <summary>
		/// The desktop has been shut down.
		/// </summary>
		void DesktopShutdown(object sender, EventArgs args);
		
		/// <summary>
		/// Hide the menubars and title bar.
		/// </summary>
		void ShowMenuBarsAndTitleBarChanged(object sender, EventArgs args);

		/// <summary>
		/// Gets fired when the desktop is activated.
		/// </summary>
		void DesktopActivated(object sender, EventArgs args);

		/// <summary>
		/// Gets fired when the desktop is deactivated.
		/// </summary>
		void DesktopDeactivated(object sender, EventArgs args);
		
		/// <summary>
		/// Fired when the setting ask before closing changed.
		/// </summary>
		void AskOnCloseChanged(object sender, EventArgs args);

		/// <summary>
		/// Fired when the icon of the desktop changed.
		/// </summary>
		void DesktopIconChanged(object sender, EventArgs args);

		/// <summary>
		/// Fired when the uPSPowerOutage gets activated.
		/// </summary>
		void UPSActivated(object sender, EventArgs args);
		
		/// <summary>
		/// Fired when the Windows User LogOff.
		/// </summary>
		void OSUserLogOff(object sender, EventArgs args);

		/// <summary>
		/// Fired when the Windows System gets shutdown.
		/// </summary>
		void OSShutdown(object sender, EventArgs args);

		/// <summary>
		/// Fired when the desktop is starting up.
		/// </summary>
		void DesktopStarting(object sender, EventArgs args);

        /// <summary>
        /// Fired by the desktop when an unhandled exception has occurred.
        /// </summary>
        void UnhandledException(object sender, UnhandledExceptionEventArgs args);
 
	}
}
