/*
 * Connects the perspective manager to the desktop application framework. On creation it builds the
 * perspectives action category and the menu groups, then creates a PerspectiveManager, subscribes
 * to its events and registers it as a service. Each registered perspective that has an action gets
 * a menu entry in the programmatic perspectives group. Clicking that entry activates the
 * perspective, and every activation change updates the toggle states of the perspective actions.
 * On desktop shutdown the auto-save flag is written back through the manager's persistence helper.
 */
using System;
using System.Reflection;
using System.Resources;
using Callalor.DDP.ApplicationBaseClasses;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopServices.DesktopPerspectiveManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Misc;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.InternalInterfaces;
using Callalor.DDP.InternalServices.LayoutManager;
using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using System.Xml.Serialization;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;

namespace Callalor.DDP.PerspectiveManager
{
	public class PerspectiveApplication : ApplicationFoundation
	{
		/// <summary>
		/// Resource base name made of the namespace plus the class name. It is passed to the base
		/// constructor and also used for the shared application resource manager.
		/// </summary>
		private static readonly string ResourceLocation = typeof(PerspectiveApplication).Namespace + ".PerspectiveApplication";

		/// <summary>
		/// Receives one menu entry per registered perspective that has an action. It is assigned in
		/// CreateMenu, so the menu must exist before any perspective registers.
		/// </summary>
		private ActionGroup m_menuProgrammaticallyPerspectives;

		/// <summary>
		/// Category that the manager assigns to every registered perspective's action. It is null
		/// until CreateGuiAndActions runs.
		/// </summary>
		private ActionCategory _actionCat;

		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		public PerspectiveApplication() : base(ResourceLocation)
		{
			fixedGUID = "{1DE6C23B-C812-4792-8D34-771C7ACF1ECB}";

            // Sets the static resource manager on ResourceBundle.Application. Doing it in the
            // constructor makes it available before DoCreate runs.
            ResourceBundle.Application.ResourceManager =
                new ResourceManager(ResourceLocation, Assembly.GetExecutingAssembly());
		}
		#endregion

		protected override void DoCreate(Callalor.DDP.DesktopServices.DesktopApplication.IDesktopApplicationCreateInfo info)
		{
			base.DoCreate(info);

			// Runs before RegisterServices because the manager is constructed with _actionCat. In
			// the reverse order the manager would receive a null category.
			CreateGuiAndActions();
			RegisterServices();

			DesktopFrameManager.Events.DesktopShutdown += new EventHandler(OnDesktopShutdown);
		}

		protected virtual void RegisterServices()
		{
			try
			{
				PersistenceHelper persistenceHelper = new PersistenceHelper();

				PerspectiveManager perspectiveManager = new PerspectiveManager(persistenceHelper,
					_actionCat);

				// The manager is reachable only through the service registered below, so
				// subscribing first means no register, unregister or activation event is missed.
				perspectiveManager.PerspectiveRegistered += OnPerspectiveRegistered;
				perspectiveManager.ActivePerspectiveChanged += OnActivePerspectiveChanged;
				perspectiveManager.PerspectiveUnRegistering +=
					OnPerspectiveUnRegistering;

				ServiceManager.GetInstance().RegisterService(
					PerspectiveManagerService.GUID,
					perspectiveManager);
			}
			catch (Exception exception)
			{
				// Failures are reported rather than rethrown, so DoCreate still goes on to
				// subscribe to desktop shutdown.
				HandleException(exception);
			}
		}

		protected virtual void CreateGuiAndActions()
		{
			_actionCat = desktopObjectPool.NewActionCategory();
			_actionCat.DisplayText.ResourceDescription.SetByObject(assemblyResourceDescription);
			_actionCat.DisplayText.Token = "actionPerspectives";
			_actionCat.GUID = "{36CFF140-2BE6-47d2-A48F-F480D156E36A}";
			desktopObjectPool.ActionCategories.Add(_actionCat);

			CreateMenu();
			CreateToolbar();
		}

		protected static void CreateToolbar()
		{
		}

		protected void CreateMenu()
		{
			ActionCategory categoryUserPerspectives = AddActionCategory(
					ResourceBundle.Application.GUIDs.PerspectiveCategory);

			categoryUserPerspectives.DisplayText.ResourceDescription.SetByObject(assemblyResourceDescription);
			categoryUserPerspectives.DisplayText.Token = "actionCategoryUserPerspectives";
			// Sets the GUID again to the same constant that was passed to AddActionCategory.
			categoryUserPerspectives.GUID = ResourceBundle.Application.GUIDs.PerspectiveCategory;

			ActionGroup menuUnProgrammaticallyPerspectives = AddActionGroup(ResourceBundle.Application.GUIDs.MenuGroup);

			m_menuProgrammaticallyPerspectives = AddActionGroup(ResourceBundle.Application.GUIDs.MenuProgrammPerspectives);

			// Links the two groups: the programmatic group's slot reference points at this item,
			// and the item is a sub item of the main menu group.
			ActionGroupSlotItem separator = desktopObjectPool.NewActionGroupSlotItem();
			separator.Name = "MenuProgrammaticallyDefinedPerspectivesSlotItem";
			m_menuProgrammaticallyPerspectives.ActionGroupSlotItemReference.SetByObject(separator);

			menuUnProgrammaticallyPerspectives.SubItems.Add(separator);

			// Places the main menu group into the slot published by the perspective manager
			// service.
			menuUnProgrammaticallyPerspectives.ActionGroupSlotItemReference.SetByGUID(
					PerspectiveManagerService.MenuEntrySlotGUID);    
		}

		protected virtual void HandleException(Exception exception)
		{
			ExceptionReport.DoReport(exception);
		}

		/// <summary>
		/// Queries the service manager on every access. A registered object that does not implement
		/// the interface makes the cast throw InvalidCastException.
		/// </summary>
		protected static IPerspectiveManager PerspectiveManager
		{
			get
			{
				return (IPerspectiveManager)ServiceManager.GetInstance().QueryService(
						PerspectiveManagerService
							.GUID);
			}
		}

		protected static IDesktopFrameManager DesktopFrameManager
		{
			get
			{
				return (IDesktopFrameManager)ServiceManager.GetInstance().QueryService(
						DesktopFrameManagerService.GUID);
		    }
		}

		protected static IPersistenceManager PersistenceManager
		{
			get
			{
				return (IPersistenceManager)ServiceManager.GetInstance().QueryService(
						PersistenceManagerService.GUID);
			}
		}

		#region Event Handler
		private void OnPerspectiveRegistered(object sender,
			PerspectiveEventArgs args)
		{
			try
			{
				// The manager adds the perspective to its dictionary before raising
				// PerspectiveRegistered, so this lookup finds it.
				IPerspective sinkPerspective = PerspectiveManager.QueryPerspective(args.Guid);

				if (sinkPerspective.Action != null)
				{
					sinkPerspective.Action.Click +=
							OnPerspectiveActionClick;

					// The menu entry that OnPerspectiveUnRegistering removes by this name.
					ActionViewItem menuItem = desktopObjectPool.NewActionViewItem();
					menuItem.Name = "Menu" + GuidHelper.NormalizeGUID(args.Guid);
					menuItem.ActionReference.SetByObject(sinkPerspective.Action);
					m_menuProgrammaticallyPerspectives.SubItems.Add(menuItem);
				}
			}
			catch (Exception exception)
			{
				HandleException(exception);
			}
		}

		private void OnPerspectiveUnRegistering(object sender,
				PerspectiveEventArgs args)
		{
			try
			{
				// PerspectiveUnRegistering is raised before the dictionary removal, so the
				// perspective can still be queried here.
				IPerspective sinkPerspective = PerspectiveManager.QueryPerspective(args.Guid);

				if (sinkPerspective.Action != null)
				{
					sinkPerspective.Action.Click -=
							OnPerspectiveActionClick;
				}

				// Menu entries are named "Menu" plus the normalized guid (a GUID cannot carry the
				// prefix), so the guid has to be normalized the same way the entry was named.
				string normalizedGUID = GuidHelper.NormalizeGUID(args.Guid);

				m_menuProgrammaticallyPerspectives.SubItems.RemoveByID(
						"Menu" + normalizedGUID);
			}
			catch (Exception exception)
			{
				HandleException(exception);
			}
		}

		private void OnActivePerspectiveChanged(object sender,
			PerspectiveEventArgs args)
		{
			try
			{
				// Only the perspective whose GUID equals the new active guid is switched on. For
				// example, with A and B registered, activating B sets A's toggle to false and B's
				// to true. Actions that are not ToggleStateAction are left alone.
				foreach (IPerspective check in PerspectiveManager.Perspectives)
				{
					ToggleStateAction stateAction = check.Action as ToggleStateAction;
					if (stateAction != null)
					{
						bool activePerspective = check.GUID == args.Guid;
						stateAction.CurrentState = activePerspective;
					}
				}
			}
			catch (Exception exception)
			{
				HandleException(exception);
			}
		}

		private void OnPerspectiveActionClick(object sender, EventArgs e)
		{
			try
			{
				// The clicked action arrives as sender. The loop finds its perspective by
				// reference equality and activates the first match.
				Callalor.DDP.DesktopObjects.Actions.Action actionProgrammaticallyPerspectives = sender as Callalor.DDP.DesktopObjects.Actions.Action;

				IPerspectiveManager perspectiveManager = PerspectiveManager;


				foreach (IPerspective perspective in
						perspectiveManager.Perspectives)
				{
					if (perspective.Action == actionProgrammaticallyPerspectives)
					{
						// Activation failures come back as ActivationException and are reported by
						// the catch below.
						perspectiveManager.ActivatePerspective(perspective.GUID);
						break;
					}
				}
			}
			catch (Exception exception)
			{
				HandleException(exception);
			}
		}

		private static void OnDesktopShutdown(object sender, EventArgs e)
		{
		    // The handler is static and only reaches the manager through the service lookup, which
		    // can return null at shutdown.
		    IPerspectiveManager manager = PerspectiveManager;
		    if (manager == null)
		    {
		        return;
		    }
		    ((PerspectiveManager) manager).PersistenceHelper.PersistentAutoSaveLayout = manager.AutoStoreLayout;
		}
		#endregion
	}
}
