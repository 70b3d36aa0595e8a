using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections.Generic;
using Callalor.DDP.DesktopObjects.Actions;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DesktopServices.DesktopPerspectiveManager
{
	/// <summary>
	/// Public Interface for External Applications that want to be Perspectives and be persisted in the Perspective Manager
	/// </summary>
	[Guid("61ED6978-5D17-4933-B1F5-227718078F49"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IPerspective
	{
		/// <summary>
		/// Abstract Name Functionality that all Perspectives need to override.
		/// </summary>
		string Name { get; }
	
		/// <summary>
		/// Abstract GUID for the perspectives so they can be accessed.
		/// </summary>
		string GUID { get; }

		/// <summary>
		/// This method has been introduced because the InitializeDefaultLayout() of the extensions
		/// was not called.
		/// </summary>
		void InitializeDefaultLayout();

        /// <summary>
        /// Action property, user can get this to determine which drop down menu entry is associated with this perspective and 
        /// determine the text and icon that popsup when right clicked in the drop down menu in the desktop.
        /// </summary>
        Action Action { get; }

        /// <summary>
        /// Whether this perspective is activated on Startup
        /// </summary>
        bool CanBeActivatedOnStartup();

		/// <summary>
		/// When the perspective is going to be activated, Perspectives can let
		/// the PerspectiveManager know whether the activation is allowed and if special libraries need to be loaded.
		/// </summary>
		/// <param name="queryCancelActivated">whether this perspective allows being activated</param>
		/// <param name="applicationsToBeLoaded">the list of additional DDP Libraries that should be loaded. This should not include 
		/// libraries that were already loaded before they do not have to specified again.</param>
		void BeforePerspectiveActivated(CancelEventArgs queryCancelActivated, List<DDPApplicationData> applicationsToBeLoaded);

		/// <summary>
		/// When the perspective is activated it can start performing an initialize method.
		/// </summary>
		void AfterPerspectiveActivated();

		/// <summary>
		/// When the perspective is going to be deactivated. User can determined whether deactivation is Cancelled.
		/// </summary>
		/// <param name="queryCancelDeactivated">whether this perspective allows being deactivated.</param>
		void BeforePerspectiveDeactivated(CancelEventArgs queryCancelDeactivated);

		/// <summary>
		/// When the perspective is about to being deactivated. User can do conclusions regarding the deactivation.
		/// </summary>
		void AfterPerspectiveDeactivated();


	
		/// <summary>
		/// This Method allows a newly added perspective to determine if it should be Activated upon Registration.  User Should Cancel the operation.
		/// </summary>
		/// <param name="querycancelRegistering">Determine whether the Registration will be cancelled</param>
		void BeforePerspectiveRegistered(CancelEventArgs querycancelRegistering);

		/// <summary>
		/// When the Perspective is Registered call the AferPerspectiveRegistered. User can do conclusions in this method.
		/// </summary>
		void AfterPerspectiveRegistered();
		/// <summary>
		/// When the perspective is going to be unregistered. User can determine whether is it Cancelled.
		/// </summary>
		/// <param name="querycancelUnRegistering">Determine Whether the unregistering should be cancelled</param>
		void BeforePerspectiveUnregistered(CancelEventArgs querycancelUnRegistering);

		/// <summary>
		/// When the perspective is unregistered. User can do clean up procedures.
		/// </summary>
		void AfterPerspectiveUnregistered();
	}

	/// <summary>
	/// Public delegate for the User to be able to specify when 
	/// ActivePerspective Event is changing will fire
	/// </summary>
	/// <param name="sender">The Object that sent this event</param>
	/// <param name="args">Event Variable for transporting Guids</param>
    [ComVisible(false)]
	public delegate void PerspectiveActivatedEventHandler(object sender, PerspectiveActivatedEventArgs args);

	/// <summary>
	/// Public Delegate for the User to be able to specify when PerspectiveUnRegistered and PerspectiveRegistered and PerspectiveUnRegistering events are fired off
	/// </summary>
	/// <param name="sender">The Object that sent this event</param>
	/// <param name="args">Event Variable for transporting Guids</param>
    [ComVisible(false)]
	public delegate void PerspectiveEventHandler(object sender, PerspectiveEventArgs args);

}
