using System;
using System.Runtime.InteropServices;


namespace Callalor.DDP.DesktopServices.DesktopPerspectiveManager
{
	/// <summary>
	/// Public Interface for User Calls to the Perspective Manager
	/// </summary>
	[Guid("E6E67BD8-CFC1-4dc4-93DF-99BE4689FBA5"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPerspectiveManager
	{
		/// <summary>
		/// Call this method to Register a New Perspective with the Perspective Manager.  Enables the New Perspective to Show up in the Menu. 
		/// Many perspectives can be added once Using this method.  Also Synchronize new perspective with persistence.
		/// </summary>
		/// <param name="perspective">The perspective that will be added to the PerspectiveManager with all its Widgets Associated with it.</param>
		void RegisterPerspective(IPerspective perspective);

		/// <summary>
		/// Event that will be triggered when user calls the RegisterPerspective.
		/// </summary>
		event PerspectiveEventHandler PerspectiveRegistered;

		/// <summary>
		/// Using a GUID unregister a Perspective from the Perspective Manager.  Also Synchronize perspective removal with persistence.
		/// </summary>
		/// <param name="guid">The GUID of the Perspective User wants to Unregister.</param>
		void UnregisterPerspective(string guid);

		/// <summary>
		/// Event that will be triggered when user calls the UnregisterPerspective.  Event is triggered before removal.
		/// </summary>
		event PerspectiveEventHandler PerspectiveUnRegistering;

		/// <summary>
		/// Event that will be triggered when user calls the UnregisterPerspective.  Event is triggered after removal.
		/// </summary>
		event PerspectiveEventHandler PerspectiveUnRegistered;

	
		/// <summary>
		/// Discover an Available Perspective that has been Registered, either Active or InActive.
		/// </summary>
		/// <param name="guid">GUID of the Perspective that is Registered.</param>
		/// <returns>The Actual Perspective Registered.</returns>
		IPerspective QueryPerspective(string guid);

		/// <summary>
		/// An array of all the IPerspectives that have been Registered with the Perspective Manager Service.
		/// </summary>
		IPerspective[] Perspectives { get; }
		/// <summary>
		/// Call this method to cause the Perspective Manager to write persistence variables.
		/// </summary>
		void SaveCurrentLayout();
		/// <summary>
		/// Reset active perspective to default layout. Useful for resetitn
		/// perspectives during design time.
		/// </summary>
		void ResetToDefault();

		/// <summary>
		/// Discover the String Representation of the Current Active Perspective.
		/// </summary>
		string ActivePerspective { get; }
	
		/// <summary>
		/// Use the Perspective Manager to Switch between Perspectives, main workhorse of this Utility.
		/// </summary>
		/// <param name="guid">GUID of the Perspective Representation in GUID Form.</param>
		void ActivatePerspective(string guid);
	
		/// <summary>
		/// Event that will be triggered when user calls the ActivatePerspective.  Event is triggered before switching between perspectives.
		/// </summary>
		event PerspectiveActivatedEventHandler ActivePerspectiveChanging;

		/// <summary>
		/// Event that will be triggered when user calls the ActivatePerspective.  Event is triggered after switching between perspectives.
		/// </summary>
		event PerspectiveEventHandler ActivePerspectiveChanged;

		/// <summary>
		/// Corresponds to the persisted PerspectivesAutoSave parameter that decides whether layouts
		/// are saved on exit.
		/// </summary>
		bool AutoStoreLayout{get;set;}
		/// <summary>
		/// Corresponds to the persisted DefaultPerspective parameter used to pick the perspective
		/// at startup.
		/// </summary>
		string DefaultPerspective{ get; set; }
	}
}
