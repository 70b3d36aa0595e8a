using System;
using System.Collections;
using System.Reflection;

using System.Windows.Forms;
using System.Drawing;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopObjects.UserFriendlyNames;

using Callalor.DDP.DesktopObjects.DesktopObjectPools;

using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;

using Callalor.DDP.FoundationObjects.Services;

using Action = Callalor.DDP.DesktopObjects.Actions.Action;
using ContextMenu = Callalor.DDP.DesktopObjects.Actions.ContextMenu;

namespace Callalor.DDP.ApplicationBaseClasses
{
	/// <summary>
	/// Helper Class to create a Desktop Object Pool with a Assembly-Resource-Description and
	/// a action category
	/// </summary>
	[Obsolete("Use class DesktopObjectPoolHelperFoundation instead!")]
	public class DesktopObjectPoolHelper
	{
		/// <summary>
		/// Empty means no category: PrepareDesktopObjectPool then creates no ActionCategory, and
		/// actions are added without one.
		/// </summary>
		private readonly string _category = string.Empty;
		private readonly string _resourceType = string.Empty;

		/// <summary>
		/// Maps each id to the object built for it. Hashtable.Add throws ArgumentException on a
		/// duplicate key and ArgumentNullException on a null key, so every id must be unique across
		/// all object kinds. The key "Category" is reserved for the default category.
		/// </summary>
		private readonly Hashtable _objectTable;

		protected IDesktopApplicationManager applicationManager;
		protected AssemblyResourceDescription assemblyResourceDescription;

		protected DesktopObjectPool desktopObjectPool;

		protected IDesktopFrameManager frameManager;

		/// <summary>Creates a new instance of class DesktopObjectPoolHelper.</summary>
		/// <param name="resourceType">Value for property <see cref="BaseName"/> of
		/// <see cref="AssemblyResourceDescription"/>.</param>
		public DesktopObjectPoolHelper(string resourceType)
		{
			// This constructor leaves _category empty, so no default category is created.
			_resourceType = resourceType;
			_objectTable = new Hashtable();
		}


		/// <summary>Creates a new instance of class DesktopObjectPoolHelper.</summary>
		/// <param name="resourceType">Value for property <see cref="BaseName"/> of
		/// <see cref="AssemblyResourceDescription"/>.</param>
		/// <param name="category">The category name.</param>
		public DesktopObjectPoolHelper(string resourceType, string category)
		{
			_resourceType = resourceType;
			_objectTable = new Hashtable();
			_category = category;
		}

		/// <summary>
		/// Hashtable With DesktopObjects
		/// </summary>
		protected Hashtable ObjectTable
		{
			get { return _objectTable; }
		}

		/// <summary>
		/// Adds the resource description.
		/// </summary>
		private void AddResourceDescription()
		{
			// Every localized text, icon and title built by the Add methods points to this one
			// description. This must run before any of them, or they get a null reference.
			assemblyResourceDescription = desktopObjectPool.NewAssemblyResourceDescription();
			assemblyResourceDescription.BaseName = _resourceType;
			// GetType() gives the runtime type, so the resources are looked up in the derived
			// class's assembly, not in this helper's assembly.
			var assemblyName = Assembly.GetAssembly(GetType()).GetName().Name;
			assemblyResourceDescription.Assembly = assemblyName;
			desktopObjectPool.ResourceDescriptions.Add(assemblyResourceDescription);
		}

		/// <summary>
		/// Initialize a new Desktop-Object-Pool
		/// </summary>
		protected void PrepareDesktopObjectPool()
		{
			// A fresh GUID gives the pool a new identity each time the helper is prepared.
			PrepareDesktopObjectPool(Guid.NewGuid().ToString());
		}

		/// <summary>
		/// Initialize a new Desktop-Object-Pool
		/// </summary>
		/// <param name="guid">The GUID of the object pool.</param>
		protected void PrepareDesktopObjectPool(string guid)
		{
			// This must be called before any Add method; until then desktopObjectPool is null and
			// every Add method throws NullReferenceException.
			desktopObjectPool = DesktopObjectPool.NewDesktopObjectPool();
			// An empty guid keeps the GUID that the new pool already carries.
			if (guid != string.Empty)
				desktopObjectPool.GUID = guid;
			// DestroyDesktopObjectPool clears this owner again.
			desktopObjectPool.OwnerObject = this;

			AddResourceDescription();

			// The category name is also its resource token. For "Tools", the display text uses
			// token "Tools" and the description uses "ToolsDescription".
			if (_category != string.Empty)
			{
				var category = desktopObjectPool.NewActionCategory();
				category.DisplayText.ResourceDescription.SetByObject(assemblyResourceDescription);
				category.DisplayText.Token = _category;

				category.Description.ResourceDescription.SetByObject(assemblyResourceDescription);
				category.Description.Token = _category + "Description";

				desktopObjectPool.ActionCategories.Add(category);
				// Later action builders look the category up under this key and attach it when it
				// is present.
				_objectTable.Add("Category", category);
			}

			//References
			GetFrameManagerReference();
			// The application manager is fetched here but is not released in
			// DestroyDesktopObjectPool.
			GetApplicationManagerReference();
		}

		/// <summary>
		/// Adds the desktop object pool.
		/// </summary>
		protected void CreateDesktopObjectPool()
		{
			// If the pool manager service is not available, the pool is silently not registered.
			var desktopObjectPoolManager = ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;
			if (desktopObjectPoolManager != null)
			{
				desktopObjectPoolManager.CreateDesktopObjectPool(desktopObjectPool);
			}
		}

		/// <summary>
		/// Removes the desktop object pool.
		/// </summary>
		protected void DestroyDesktopObjectPool()
		{
			var desktopObjectPoolManager = ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;
			// The pool manager and the pool may each be missing; either one skips only the
			// unregistration.
			if (desktopObjectPoolManager != null && desktopObjectPool != null)
			{
				desktopObjectPoolManager.DestroyDesktopObjectPool(desktopObjectPool);
				// This breaks the back link set in PrepareDesktopObjectPool.
				desktopObjectPool.OwnerObject = null;
			}

			//References
			ClearFrameManagerReference();
		}

		/// <summary>
		/// Gets the frame manager reference.
		/// </summary>
		protected void GetFrameManagerReference()
		{
			// Each call subscribes both handlers again. A second PrepareDesktopObjectPool without
			// a Destroy in between would raise every event twice, while ClearFrameManagerReference
			// removes only one subscription of each handler.
			frameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			//anmelden fuer Ereignis: Vor dem Schliessen des Dektops wg. Abfrage, Ob geaendert
			if (frameManager != null)
			{
				frameManager.Events.DesktopStarted += Desktop_Started;
				frameManager.Events.DesktopQueryClose += FrameWindow_QueryClose;
			}
		}

		/// <summary>
		/// Gets the application manager reference.
		/// </summary>
		protected void GetApplicationManagerReference()
		{
			applicationManager = ServiceManager.GetInstance().QueryService(DesktopApplicationManagerService.GUID) as IDesktopApplicationManager;
		}

		/// <summary>
		/// Clears the frame manager reference.
		/// </summary>
		protected void ClearFrameManagerReference()
		{
			// This must use the same frameManager instance that was subscribed. Otherwise the
			// handlers stay attached and keep this helper alive.
			if (frameManager != null)
			{
				frameManager.Events.DesktopQueryClose -= FrameWindow_QueryClose;
				frameManager.Events.DesktopStarted -= Desktop_Started;
			}
			frameManager = null;
		}

		/// <summary>
		/// Frame window_ query close.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="DesktopQueryCloseEventArgs"/> instance containing the event data.</param>
		protected void FrameWindow_QueryClose(object sender, DesktopQueryCloseEventArgs args)
		{
			// args is passed by ref so an override can replace the instance that this handler
			// passes on.
			DoQueryClose(ref args);
		}

		/// <summary>
		/// Does the query close.
		/// </summary>
		/// <param name="args">The <see cref="DesktopQueryCloseEventArgs"/> instance containing the event data.</param>
		protected virtual void DoQueryClose(ref DesktopQueryCloseEventArgs args)
		{
		}

		/// <summary>
		/// Desktops the started.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected void Desktop_Started(object sender, EventArgs args)
		{
			DoDesktopStarted();
		}

		/// <summary>
		/// Does the desktop started.
		/// </summary>
		protected virtual void DoDesktopStarted()
		{
		}

		/// <summary>
		/// Adds the command action.
		/// </summary>
		/// <param name="id">The id of the action.</param>
		protected CommandAction AddCommandAction(string id)
		{
			return AddCommandAction(id, null);
		}

		/// <summary>
		/// Adds the command action.
		/// </summary>
		/// <param name="id">The id of the action.</param>
		/// <param name="handler">Handler for click.</param>
		protected CommandAction AddCommandAction(string id, EventHandler handler)
		{
			// Resource tokens come from the id. For id "Save", the text and tooltip token is
			// "Save" and the icon token is "SaveIcon".
			CommandAction command = desktopObjectPool.NewCommandAction();
			command.Name = id;
			command.Text.ResourceDescription.SetByObject(assemblyResourceDescription);
			command.Text.Token = id;
			command.ToolTipText.ResourceDescription.SetByObject(assemblyResourceDescription);
			command.ToolTipText.Token = id;
			command.Icon.ResourceDescription.SetByObject(assemblyResourceDescription);
			command.Icon.Token = id + "Icon";

			//category
			var actionCategory = _objectTable["Category"] as ActionCategory;
			// The action is attached to the category only when this helper was built with a
			// category name.
			if (actionCategory != null)
				command.ActionCategory.SetByObject(actionCategory);

			// Without a handler, the command is built with no click handler.
			if (handler != null)
				command.Click += handler;

			desktopObjectPool.Actions.Add(command);
			// The id is both the action's Name and its key in the table, so the same id cannot be
			// added twice.
			_objectTable.Add(id, command);

			return command;
		}

		/// <summary>
		/// Adds the toggle state action.
		/// </summary>
		/// <param name="id">The id of the action.</param>
		/// <param name="handler">Handler for toggle state change.</param>
		protected ToggleStateAction AddToggleStateAction(string id, EventHandler handler)
		{
			ToggleStateAction toggle = desktopObjectPool.NewToggleStateAction();
			toggle.Name = id;
			toggle.Text.ResourceDescription.SetByObject(assemblyResourceDescription);
			toggle.Text.Token = id;
			toggle.ToolTipText.ResourceDescription.SetByObject(assemblyResourceDescription);
			toggle.ToolTipText.Token = id;
			toggle.Icon.ResourceDescription.SetByObject(assemblyResourceDescription);
			toggle.Icon.Token = id + "Icon";

			// This handler is attached even when it is null.
			toggle.StateChanged += handler;
			
			//category
			var actionCategory = _objectTable["Category"] as ActionCategory;
			if (actionCategory != null)
				toggle.ActionCategory.SetByObject(actionCategory);

			desktopObjectPool.Actions.Add(toggle);
			_objectTable.Add(id, toggle);

			return toggle;
		}

		/// <summary>
		/// Adds the action sub list item.
		/// </summary>
		/// <param name="id">The id of the action.</param>
		protected ActionSubListItem AddActionSubListItem(string id)
		{
			// The sub list item goes only into the table, not into any pool collection. It becomes
			// visible once AddItemToContainer places it into a container.
			ActionSubListItem actionsub = desktopObjectPool.NewActionSubListItem();
			actionsub.Name = id;
			actionsub.Text.ResourceDescription.SetByObject(assemblyResourceDescription);
			actionsub.Text.Token = id;
			actionsub.ActionViewStyle = ActionViewStyle.Standard;

			_objectTable.Add(id, actionsub);

			return actionsub;
		}

		/// <summary>
		/// Adds the actionseperator item.
		/// </summary>
		/// <param name="id">The id of the action.</param>
		/// <returns>The new created action separator item object.</returns>
		protected ActionSeparatorItem AddActionSeparatorItem(string id)
		{
			// Separators are only recorded in the table. They take effect once they are placed in
			// a container.
			var action = desktopObjectPool.NewActionSeparatorItem();
			action.Name = id;
			_objectTable.Add(id, action);
			return action;
		}

		/// <summary>
		/// Adds the action group.
		/// </summary>
		/// <param name="id">The id of the action group.</param>
		protected ActionGroup AddActionGroup(string id)
		{
			ActionGroup actgroup = desktopObjectPool.NewActionGroup();
			actgroup.Name = id;

			desktopObjectPool.ActionGroups.Add(actgroup);
			_objectTable.Add(id, actgroup);

			return actgroup;
		}

		/// <summary>
		/// Adds the toolbar.
		/// </summary>
		/// <param name="id">The id of the toolbar.</param>
		protected Toolbar AddToolbar(string id)
		{
			Toolbar toolbar = desktopObjectPool.NewToolbar();
			toolbar.Name = id;
			toolbar.Title.ResourceDescription.SetByObject(assemblyResourceDescription);
			toolbar.Title.Token = id;

			desktopObjectPool.Toolbars.Add(toolbar);
			_objectTable.Add(id, toolbar);

			return toolbar;
		}

		/// <summary>
		/// Adds the item to container.
		/// </summary>
		/// <param name="actionID">The action ID.</param>
		/// <param name="containerID">The container ID.</param>
		protected ActionGroupItem AddItemToContainer(string actionID, string containerID)
		{
			// A missing actionID, or an entry that is not a DesktopObject, ends the method with
			// null.
			var obj = _objectTable[actionID] as DesktopObject;

			if (obj == null) return null;

			ActionGroupItem comp;
			
			//Actions
			if (obj.GetType().IsSubclassOf(typeof(Action)))
			{
				ActionViewItem item = desktopObjectPool.NewActionViewItem();
				item.ActionReference.SetByObject(obj as Action);
				item.ActionViewStyle = ActionViewStyle.Standard;
				item.Name = actionID + containerID;
				comp = item;
			}
			else if (obj.GetType().IsSubclassOf(typeof(ActionSubListItem)))
				comp = obj as ActionGroupItem;
			else
				return null;

			//add to container
			var objcont = _objectTable[containerID];
			// A missing container still returns the built item, but leaves it unattached.
			if (objcont == null)
				return comp;
			else if (objcont.GetType().IsSubclassOf(typeof(ActionContainer)))
			{
				ActionContainer container = objcont as ActionContainer;
				if(container != null)
					container.SubItems.Add(comp);
			}
			else if (objcont.GetType().IsSubclassOf(typeof(ActionSubListItem)))
			{
				ActionSubListItem subItem = objcont as ActionSubListItem;
				if(subItem != null)
					subItem.SubItems.Add(comp);
			}

			// Any other container type falls through, and the item is returned without being
			// attached.
			return comp;
		}

		/// <summary>
		/// Adds the hosted user control description.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="assemblyName">Name of the assembly.</param>
		/// <param name="assemblyType">Type of the assembly.</param>
		/// <param name="guid">The GUID of the hosted user control description.</param>
		protected HostedUserControlDescription AddHostedUserControlDescription(string id, string assemblyName,
			string assemblyType, string guid)
		{
			HostedUserControlDescription hostcontrol = desktopObjectPool.NewHostedUserControlDescription();
			// An empty guid keeps the GUID that the new description already carries.
			if (guid != string.Empty) hostcontrol.GUID = guid;
			hostcontrol.Name = id;
			hostcontrol.AssemblyName = assemblyName;
			hostcontrol.ControlTypeName = assemblyType;

			desktopObjectPool.HostedControlDescriptions.Add(hostcontrol);
			_objectTable.Add(id, hostcontrol);

			return hostcontrol;
		}

		/// <summary>
		/// Adds the hosted user control description.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="assemblyName">Name of the assembly.</param>
		/// <param name="assemblyType">Type of the assembly.</param>
		protected HostedUserControlDescription AddHostedUserControlDescription(string id, string assemblyName, string assemblyType)
		{
			return AddHostedUserControlDescription(id, assemblyName, assemblyType, string.Empty);
		}


		/// <summary>
		/// Adds the tool window.
		/// </summary>
		/// <param name="id">The id.</param>
		protected ToolWindow AddToolWindow(string id)
		{
			ToolWindow toolWindow = desktopObjectPool.NewToolWindow();
			toolWindow.Name = id;
			toolWindow.Title.ResourceDescription.SetByObject(assemblyResourceDescription);
			// Window titles use id + "Title" rather than the id itself, unlike actions and
			// toolbars.
			toolWindow.Title.Token = id + "Title";
			toolWindow.Icon.ResourceDescription.SetByObject(assemblyResourceDescription);
			toolWindow.Icon.Token = id + "Icon";

			desktopObjectPool.ToolWindows.Add(toolWindow);
			_objectTable.Add(id, toolWindow);

			return toolWindow;
		}

		/// <summary>
		/// Adds the tool window.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="defPos">The default position.</param>
		protected ToolWindow AddToolWindow(string id, ToolWindowDefaultPosition defPos)
		{
			ToolWindow toolWindow = desktopObjectPool.NewToolWindow();
			toolWindow.Name = id;
			toolWindow.Title.ResourceDescription.SetByObject(assemblyResourceDescription);
			toolWindow.Title.Token = id + "Title";
			toolWindow.Icon.ResourceDescription.SetByObject(assemblyResourceDescription);
			toolWindow.Icon.Token = id + "Icon";
			// This overload is the same as AddToolWindow(id), plus a default dock position.
			toolWindow.DefaultPosition=defPos;

			desktopObjectPool.ToolWindows.Add(toolWindow);
			_objectTable.Add(id, toolWindow);

			return toolWindow;
		}

		/// <summary>
		/// Adds the tool window.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="defPos">The default position.</param>
		/// <param name="active">true, if tool window is active by default</param>
		protected ToolWindow AddToolWindow(string id, ToolWindowDefaultPosition defPos, bool active)
		{
			ToolWindow toolWindow = desktopObjectPool.NewToolWindow();
			toolWindow.Name = id;
			toolWindow.Title.ResourceDescription.SetByObject(assemblyResourceDescription);
			toolWindow.Title.Token = id + "Title";
			toolWindow.Icon.ResourceDescription.SetByObject(assemblyResourceDescription);
			toolWindow.Icon.Token = id + "Icon";
			toolWindow.DefaultPosition=defPos;
			// active sets whether the tool window starts active.
			toolWindow.Active= active;

			desktopObjectPool.ToolWindows.Add(toolWindow);
			_objectTable.Add(id, toolWindow);

			return toolWindow;
		}


		/// <summary>
		/// Adds the document window.
		/// </summary>
		/// <param name="id">The id.</param>
		protected DocumentWindow AddDocumentWindow(string id)
		{
			var documentWindow = desktopObjectPool.NewDocumentWindow();
			documentWindow.Name = id;
			documentWindow.Title.ResourceDescription.SetByObject(assemblyResourceDescription);
			documentWindow.Title.Token = id + "Title";
			documentWindow.Icon.ResourceDescription.SetByObject(assemblyResourceDescription);
			documentWindow.Icon.Token = id + "Icon";

			desktopObjectPool.DocumentWindows.Add(documentWindow);
			_objectTable.Add(id, documentWindow);

			return documentWindow;
		}

		/// <summary>
		/// Sets the hosted control.
		/// </summary>
		/// <param name="windowID">The window ID.</param>
		/// <param name="controlDescID">The control desc ID.</param>
		protected void SetHostedControl(string windowID, string controlDescID)
		{
			// A missing or wrongly typed control id gives null here, and that null is passed on to
			// the window.
			var window = _objectTable[windowID] as Window;
			var controlDesc = _objectTable[controlDescID] as HostedControlDescription;
			if (window != null)
				window.WindowHostedControl.SetByObject(controlDesc);
		}

		/// <summary>
		/// Adds the user friendly name.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="friendlyName">Name of the friendly.</param>
		protected UserFriendlyName AddUserFriendlyName(string id, string friendlyName)
		{
			// No resource lookup is made; the friendly name is stored as given.
			UserFriendlyName username = desktopObjectPool.NewUserFriendlyName();
			username.FriendlyName = friendlyName;
			username.Name = id;
			desktopObjectPool.UserFriendlyNames.Add(username);
			ObjectTable.Add(id, username);

			return username;
		}

		/// <summary>
		/// Adds the COM control description.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="progID">The prog ID of the COM control. Example: Studio3000.HMI.GraphicalComponents.1</param>
		/// <param name="guid">The GUID.</param>
		protected HostedCOMControlDescription AddCOMControlDescription(string id, string progID, string guid)
		{
			HostedCOMControlDescription comcontrol = desktopObjectPool.NewHostedCOMControlDescription();
			comcontrol.ProgID = progID;
			comcontrol.Name = id;
			// The guid is assigned as is, with no empty check, unlike
			// AddHostedUserControlDescription.
			comcontrol.GUID = guid;

			desktopObjectPool.HostedControlDescriptions.Add(comcontrol);
			_objectTable.Add(id, comcontrol);

			return comcontrol;
		}

		/// <summary>
		/// Adds the action category.
		/// </summary>
		/// <param name="id">The id.</param>
		protected ActionCategory AddActionCategory(string id)
		{
			// No resource texts are set, unlike the default category built in
			// PrepareDesktopObjectPool.
			var category = desktopObjectPool.NewActionCategory();
			category.Name = id;

			desktopObjectPool.ActionCategories.Add(category);
			_objectTable.Add(id, category);

			return category;
		}

		/// <summary>
		/// Adds the context.
		/// </summary>
		/// <param name="id">The id.</param>
		protected Context AddContext(string id)
		{
			Context context = desktopObjectPool.NewContext();
			context.Name = id;

			desktopObjectPool.Contexts.Add(context);
			_objectTable.Add(id, context);

			return context;
		}


		/// <summary>
		/// Adds the key stroke context.
		/// </summary>
		/// <param name="id">The id.</param>
		protected KeyStrokeContext AddKeyStrokeContext(string id)
		{
			KeyStrokeContext keyContext = desktopObjectPool.NewKeyStrokeContext();
			keyContext.Name = id;

			desktopObjectPool.Contexts.Add(keyContext);
			_objectTable.Add(id, keyContext);

			return keyContext;
		}

		/// <summary>
		/// Adds the URI description.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="URI">The URI.</param>
		protected HostedURIDescription AddURIDescription(string id, string URI)
		{
			HostedURIDescription uriDescription = desktopObjectPool.NewHostedURIDescription();
			uriDescription.Name = id;
			// new Uri accepts absolute and relative strings; it throws UriFormatException for an
			// invalid one, and ArgumentNullException for null. The table and pool are then left
			// unchanged.
			uriDescription.URI = new Uri(URI, UriKind.RelativeOrAbsolute);

			desktopObjectPool.HostedControlDescriptions.Add(uriDescription);
			_objectTable.Add(id, uriDescription);

			return uriDescription;
		}

		/// <summary>
		/// Adds the menubar.
		/// </summary>
		/// <param name="id">The id.</param>
		protected Menubar AddMenubar(string id)
		{
			Menubar menu = desktopObjectPool.NewMenubar();
			menu.Name = id;
			menu.Title.ResourceDescription.SetByObject(assemblyResourceDescription);
			menu.Title.Token = id;

			desktopObjectPool.Menubars.Add(menu);
			_objectTable.Add(id, menu);

			return menu;
		}

		/// <summary>
		/// Adds the Modal Form.
		/// </summary>
		/// <param name="id">The id.</param>
		protected ModalForm AddModalForm(string id)
		{
			ModalForm mf = desktopObjectPool.NewModalForm();
			mf.Name = id;
			mf.Title.ResourceDescription.SetByObject(assemblyResourceDescription);
			mf.Title.Token = id + "Title";

			desktopObjectPool.ModalFormCollection.Add(mf);
			_objectTable.Add(id, mf);

			return mf;
		}

		/// <summary>
		/// Adds the statusbar.
		/// </summary>
		/// <param name="id">The id.</param>
		protected Statusbar AddStatusbar(string id)
		{
			Statusbar statusbar = desktopObjectPool.NewStatusbar();
			statusbar.Name = id;

			desktopObjectPool.Statusbars.Add(statusbar);
			_objectTable.Add(id, statusbar);
			return statusbar;
		}

		/// <summary>
		/// Adds the statusbar text panel description.
		/// </summary>
		/// <param name="id">The id.</param>
		protected StatusbarTextPanelDescription AddStatusbarTextPanelDescription(string id)
		{
			// This overload sets no text. Callers fill in a constant text or a token afterwards.
			StatusbarTextPanelDescription description = desktopObjectPool.NewStatusbarTextPanelDescription();
			description.Name = id;

			desktopObjectPool.StatusbarPanels.Add(description);
			_objectTable.Add(id, description);
			return description;
		}

		/// <summary>
		/// Adds the statusbar text panel description.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="textToken">The text token.</param>
		protected StatusbarTextPanelDescription AddStatusbarTextPanelDescription(string id, string textToken)
		{
			// textToken is a resource key, not the displayed text.
			StatusbarTextPanelDescription description = desktopObjectPool.NewStatusbarTextPanelDescription();
			description.Name = id;
			description.Text.ResourceDescription.SetByObject(assemblyResourceDescription);
			description.Text.Token = textToken;
			desktopObjectPool.StatusbarPanels.Add(description);
			_objectTable.Add(id, description);
			return description;
		}

		/// <summary>
		/// Adds the statusbar control panel description.
		/// </summary>
		/// <param name="id">The id.</param>
		protected StatusbarControlPanelDescription AddStatusbarControlPanelDescription(string id)
		{
			StatusbarControlPanelDescription descr = desktopObjectPool.NewStatusbarControlPanelDescription();
			descr.Name = id;

			desktopObjectPool.StatusbarPanels.Add(descr);
			_objectTable.Add(id, descr);
			return descr;
		}

		/// <summary>
		/// Adds the statusbar control panel description.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="controlDescription">The HostedControlDescription.</param>
		protected StatusbarControlPanelDescription AddStatusbarControlPanelDescription(string id, HostedControlDescription controlDescription)
		{
			StatusbarControlPanelDescription descr = desktopObjectPool.NewStatusbarControlPanelDescription();
			descr.Name = id;
			descr.HostedControl.SetByObject(controlDescription);

			desktopObjectPool.StatusbarPanels.Add(descr);
			_objectTable.Add(id, descr);
			return descr;
		}

		/// <summary>
		/// Adds the statusbar image panel description.
		/// </summary>
		/// <param name="id">The id.</param>
		protected StatusbarImagePanelDescription AddStatusbarImagePanelDescription(string id)
		{
			StatusbarImagePanelDescription description = desktopObjectPool.NewStatusbarImagePanelDescription();
			description.Name = id;

			desktopObjectPool.StatusbarPanels.Add(description);
			_objectTable.Add(id, description);
			return description;
		}

		/// <summary>
		/// Adds the statusbar image panel description.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="imageToken">The image token.</param>
		protected StatusbarImagePanelDescription AddStatusbarImagePanelDescription(string id, string imageToken)
		{
			var description = desktopObjectPool.NewStatusbarImagePanelDescription();
			description.Name = id;
			description.Image.ResourceDescription.SetByObject(assemblyResourceDescription);
			description.Image.Token = imageToken;

			desktopObjectPool.StatusbarPanels.Add(description);
			_objectTable.Add(id, description);
			return description;
		}

		/// <summary>
		/// Adds the statusbar text panel.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="text">The text.</param>
		/// <param name="constantText">if set to <c>true</c> [constant text].</param>
		/// <param name="borderStyle">The border style.</param>
		/// <param name="autoSize">Size of the auto.</param>
		/// <param name="width">The width.</param>
		protected StatusbarPanel AddStatusbarTextPanel(string id, string text, bool constantText,
			BorderStyle borderStyle, StatusbarPanelAutoSize autoSize, int width)
		{
			// Each panel uses two table keys: id for the panel and id + "Description" for its
			// description. For "Pos", that is "Pos" and "PosDescription". Both must be free.
			var descriptionId = id + "Description";
			StatusbarTextPanelDescription description;
			// When constantText is true, text is shown literally; otherwise it is looked up as a
			// resource token.
			if (constantText)
			{
				description = AddStatusbarTextPanelDescription(descriptionId);
				description.Text.ConstantText = text;
			}
			else
			{
				description = AddStatusbarTextPanelDescription(descriptionId, text);
			}

			// The panel goes only into the table; only its description is added to the pool's
			// StatusbarPanels.
			var panel = desktopObjectPool.NewStatusbarPanel();
			panel.Name = id;
			panel.Description.SetByObject(description);
			panel.BorderStyle = borderStyle;
			panel.AutoSize = autoSize;
			panel.Width = width;

			_objectTable.Add(id, panel);

			return panel;
		}

		/// <summary>
		/// Adds the statusbar image panel.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="imageToken">The image token.</param>
		/// <param name="borderStyle">The border style.</param>
		/// <param name="autoSize">Size of the auto.</param>
		/// <param name="width">The width.</param>
		protected StatusbarPanel AddStatusbarImagePanel(string id, string imageToken,
			BorderStyle borderStyle, StatusbarPanelAutoSize autoSize, int width)
		{
			var descriptionId = id + "Description";
			// imageToken is a resource key in this assembly's resources.
			var description = AddStatusbarImagePanelDescription(descriptionId, imageToken);

			var panel = desktopObjectPool.NewStatusbarPanel();
			panel.Name = id;
			panel.Description.SetByObject(description);
			panel.BorderStyle = borderStyle;
			panel.AutoSize = autoSize;
			panel.Width = width;

			_objectTable.Add(id, panel);

			return panel;
		}

		/// <summary>
		/// Adds the statusbar image panel.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="image">The image.</param>
		/// <param name="borderStyle">The border style.</param>
		/// <param name="autoSize">Size of the auto.</param>
		/// <param name="width">The width.</param>
		protected StatusbarPanel AddStatusbarImagePanel(string id, Image image,
			BorderStyle borderStyle, StatusbarPanelAutoSize autoSize, int width)
		{
			var descriptionId = id + "Description";
			var description = AddStatusbarImagePanelDescription(descriptionId);
			// The image object is assigned directly, and no resource lookup is made.
			description.Image.ConstantImage = image;

			var panel = desktopObjectPool.NewStatusbarPanel();
			panel.Name = id;
			panel.Description.SetByObject(description);
			panel.BorderStyle = borderStyle;
			panel.AutoSize = autoSize;
			panel.Width = width;

			_objectTable.Add(id, panel);

			return panel;
		}

		/// <summary>
		/// Adds the statusbar control panel.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="controlDescription">The reference to the HostedControlDescription.</param>
		/// <param name="borderStyle">The border style.</param>
		/// <param name="autoSize">Size of the auto.</param>
		/// <param name="width">The width.</param>
		protected StatusbarPanel AddStatusbarControlPanel(string id, HostedControlDescription controlDescription,
			BorderStyle borderStyle, StatusbarPanelAutoSize autoSize, int width)
		{
			var descriptionId = id + "Description";
			// This shares the id + "Description" key scheme with the text and image panels.
			var description = AddStatusbarControlPanelDescription(descriptionId, controlDescription);

			var panel = desktopObjectPool.NewStatusbarPanel();
			panel.Name = id;
			panel.Description.SetByObject(description);
			panel.BorderStyle = borderStyle;
			panel.AutoSize = autoSize;
			panel.Width = width;

			_objectTable.Add(id, panel);

			return panel;
		}

		/// <summary>
		/// Adds the enter text action.
		/// </summary>
		/// <param name="id">The id.</param>
		protected EnterTextAction AddEnterTextAction(string id)
		{
			// This passes no handler, so ValueChanged stays unsubscribed.
			return AddEnterTextAction(id, null);
		}


		/// <summary>
		/// Adds the enter text action.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="handler">Handler for text value change.</param>
		protected EnterTextAction AddEnterTextAction(string id, EventHandler handler)
		{
			EnterTextAction enterText = desktopObjectPool.NewEnterTextAction();
			enterText.Name = id;
			enterText.Text.ResourceDescription.SetByObject(assemblyResourceDescription);
			enterText.Text.Token = id;
			enterText.ToolTipText.ResourceDescription.SetByObject(assemblyResourceDescription);
			enterText.ToolTipText.Token = id;
			enterText.Icon.ResourceDescription.SetByObject(assemblyResourceDescription);
			enterText.Icon.Token = id + "Icon";

			//category
			var actionCategory = _objectTable["Category"] as ActionCategory;
			if (actionCategory != null)
				enterText.ActionCategory.SetByObject(actionCategory);

			if (handler != null)
				enterText.ValueChanged += handler;

			desktopObjectPool.Actions.Add(enterText);
			_objectTable.Add(id, enterText);

			return enterText;
		}

		/// <summary>
		/// Adds the select from list action.
		/// </summary>
		/// <param name="id">The id.</param>
		protected SelectFromListAction AddSelectFromListAction(string id)
		{
			// This passes no handler, so ValueChanged stays unsubscribed.
			return AddSelectFromListAction(id, null);
		}

		/// <summary>
		/// Adds the select from list action.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="handler">Handler for selected index change.</param>
		protected SelectFromListAction AddSelectFromListAction(string id, EventHandler handler)
		{
			SelectFromListAction sfla = desktopObjectPool.NewSelectFromListAction();
			sfla.Name = id;
			sfla.Text.ResourceDescription.SetByObject(assemblyResourceDescription);
			sfla.Text.Token = id;
			sfla.ToolTipText.ResourceDescription.SetByObject(assemblyResourceDescription);
			sfla.ToolTipText.Token = id;
			sfla.Icon.ResourceDescription.SetByObject(assemblyResourceDescription);
			sfla.Icon.Token = id + "Icon";

			//category
			var actionCategory = _objectTable["Category"] as ActionCategory;
			if (actionCategory != null)
				sfla.ActionCategory.SetByObject(actionCategory);

			if (handler != null)
				sfla.ValueChanged += handler;

			desktopObjectPool.Actions.Add(sfla);
			_objectTable.Add(id, sfla);

			return sfla;
		}

		/// <summary>
		/// Adds a dynamic sub list action.
		/// </summary>
		/// <param name="id">The ID.</param>
		protected DynamicSubListAction AddDynamicSubListAction(string id)
		{
			// No handler parameter is offered, so callers attach their own events to the returned
			// action.
			DynamicSubListAction dsl = desktopObjectPool.NewDynamicSubListAction();
			dsl.Name = id;
			dsl.Text.ResourceDescription.SetByObject(assemblyResourceDescription);
			dsl.Text.Token = id;
			dsl.ToolTipText.ResourceDescription.SetByObject(assemblyResourceDescription);
			dsl.ToolTipText.Token = id;
			dsl.Icon.ResourceDescription.SetByObject(assemblyResourceDescription);
			dsl.Icon.Token = id + "Icon";

			//category
			var actionCategory = _objectTable["Category"] as ActionCategory;
			if (actionCategory != null)
				dsl.ActionCategory.SetByObject(actionCategory);

			desktopObjectPool.Actions.Add(dsl);
			_objectTable.Add(id, dsl);

			return dsl;
		}

		/// <summary>
		/// Adds the host control action.
		/// </summary>
		/// <param name="id">The id.</param>
		protected HostControlAction AddHostControlAction(string id)
		{
			var action = desktopObjectPool.NewHostControlAction();
			action.Name = id;
			action.Text.ResourceDescription.SetByObject(assemblyResourceDescription);
			action.Text.Token = id;
			action.ToolTipText.ResourceDescription.SetByObject(assemblyResourceDescription);
			action.ToolTipText.Token = id;
			action.Icon.ResourceDescription.SetByObject(assemblyResourceDescription);
			action.Icon.Token = id + "Icon";

			var actionCategory = _objectTable["Category"] as ActionCategory;
			if (actionCategory != null)
				action.ActionCategory.SetByObject(actionCategory);

			desktopObjectPool.Actions.Add(action);
			_objectTable.Add(id, action);
			return action;
		}

		/// <summary>
		/// Adds the context menu.
		/// </summary>
		/// <param name="id">The id.</param>
		protected ContextMenu AddContextMenu(string id)
		{
			// The context menu starts empty. Items are added with AddItemToContainer using this id
			// as containerID.
			ContextMenu actionModel = desktopObjectPool.NewContextMenu();
			actionModel.Name = id;

			desktopObjectPool.ContextMenus.Add(actionModel);
			_objectTable.Add(id, actionModel);

			return actionModel;
		}

		/// <summary>
		/// Adds the action view item.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="referencedAction">The action which is referenced by this ActionViewItem.</param>
		protected ActionViewItem AddActionViewItem(string id, Action referencedAction)
		{
			// The view item is stored in the table only. Placing it in a container is the caller's
			// task.
			ActionViewItem view = desktopObjectPool.NewActionViewItem();
			view.Name = id;
			ActionReference reference = view.ActionReference;
			reference.SetByObject(referencedAction);

			_objectTable.Add(id, view);
			return view;
		}

		/// <summary>
		/// Adds the action view item.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="guid">The GUID of the referenced action</param>
		protected ActionViewItem AddActionViewItemByGUID( string id, string guid )
		{
			ActionViewItem view = desktopObjectPool.NewActionViewItem();
			view.Name = id;
			ActionReference reference = view.ActionReference;
			// The reference is set by GUID alone, so the action may belong to another pool.
			reference.SetByGUID(guid);

			_objectTable.Add(id, view);
			return view;
		}

		/// <summary>
		/// Adds the action view item.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="actionId">The ID of the action.</param>
		protected ActionViewItem AddActionViewItemByName(string id, string actionId)
		{
			ActionViewItem view = desktopObjectPool.NewActionViewItem();
			view.Name = id;

			// If actionId is missing or is not an Action, the view item is still stored, but with
			// an empty reference.
			var action = _objectTable[actionId] as Action;
			if( action != null )
				view.ActionReference.SetByObject( action );
			
			_objectTable.Add(id, view);
			return view;
		}

		/// <summary>
		/// Removes the object.
		/// </summary>
		/// <param name="id">The object ID.</param>
		protected void RemoveObject(string id)
		{
			// An unknown id does nothing. Pool collections are removed by the same id, which is
			// also the object's Name.
			var obj = _objectTable[id] as DesktopObject;
			if (obj == null) return;

			//Actions
			if (obj.GetType().IsSubclassOf(typeof(Action)))
			{
				//Actions
				desktopObjectPool.Actions.Remove(id);
			}
			else if (obj.GetType().IsSubclassOf(typeof(ActionGroup)))
			{
				//ActionGroups
				desktopObjectPool.ActionGroups.Remove(id);
			}
			else if (obj.GetType().IsSubclassOf(typeof(ActionCategory)))
			{
				//ActionCategories
				desktopObjectPool.ActionCategories.Remove(id);
			}
			else if (obj.GetType().IsSubclassOf(typeof(ContextMenu)))
			{
				//ContextMenus
				desktopObjectPool.ContextMenus.Remove(id);
			}
			else if (obj.GetType().IsSubclassOf(typeof(Context)))
			{
				//Contexts
				desktopObjectPool.Contexts.Remove(id);
			}
			else if (obj.GetType().IsSubclassOf(typeof(DocumentWindow)))
			{
				//DocumentWindows
				desktopObjectPool.DocumentWindows.Remove(id);
			}
			else if (obj.GetType().IsSubclassOf(typeof(HostedControlDescription)))
			{
				//HostedControlDescriptions
				desktopObjectPool.HostedControlDescriptions.Remove(id);
			}
			else if (obj.GetType().IsSubclassOf(typeof(Menubar)))
			{
				//Menubars
				desktopObjectPool.Menubars.Remove(id);
			}
			else if (obj.GetType().IsSubclassOf(typeof(ModalForm)))
			{
				//ModalFormCollection
				desktopObjectPool.ModalFormCollection.Remove(id);
			}
			else if (obj.GetType().IsSubclassOf(typeof(StatusbarPanelDescription)))
			{
				//StatusbarPanels
				desktopObjectPool.StatusbarPanels.Remove(id);
			}
			else if (obj.GetType().IsSubclassOf(typeof(Statusbar)))
			{
				//Statusbars
				desktopObjectPool.Statusbars.Remove(id);
			}
			else if (obj.GetType().IsSubclassOf(typeof(Toolbar)))
			{
				//Toolbars
				desktopObjectPool.Toolbars.Remove(id);
			}
			else if (obj.GetType().IsSubclassOf(typeof(ToolWindow)))
			{
				//ToolWindows
				desktopObjectPool.ToolWindows.Remove(id);
			}
			else if (obj.GetType().IsSubclassOf(typeof(UserFriendlyName)))
			{
				//UserFriendlyNames
				desktopObjectPool.UserFriendlyNames.Remove(id);
			}

			// The table entry is removed even when no pool collection branch matched.
			_objectTable.Remove(id);
		}

		/// <summary>
		/// Adds the object.
		/// </summary>
		/// <param name="desktopObject">The desktop object.</param>
		protected void AddObject(DesktopObject desktopObject)
		{
			// The object's Name becomes its key, so it must be non-null and unused in the table.
			var id = desktopObject.Name;

			// The table entry is added before the pool collection. If the pool add fails, the
			// table still holds the object.
			_objectTable.Add(id, desktopObject);

			//Actions
			if (desktopObject.GetType().IsSubclassOf(typeof(Action)))
			{
				//Actions
				if (desktopObjectPool.Actions[id] != desktopObject)
					desktopObjectPool.Actions.Add((Action)desktopObject);
			}
			else if (desktopObject.GetType().IsSubclassOf(typeof(ActionGroup)))
			{
				//ActionGroups
				if (desktopObjectPool.ActionGroups[id] != desktopObject)
					desktopObjectPool.ActionGroups.Add((ActionGroup)desktopObject);
			}
			else if (desktopObject.GetType().IsSubclassOf(typeof(ActionCategory)))
			{
				//ActionCategories
				if (desktopObjectPool.ActionCategories[id] != desktopObject)
					desktopObjectPool.ActionCategories.Add((ActionCategory)desktopObject);
			}
			else if (desktopObject.GetType().IsSubclassOf(typeof(ContextMenu)))
			{
				//ContextMenus
				if (desktopObjectPool.ContextMenus[id] != desktopObject)
					desktopObjectPool.ContextMenus.Add((ContextMenu)desktopObject);
			}
			else if (desktopObject.GetType().IsSubclassOf(typeof(Context)))
			{
				//Contexts
				if (desktopObjectPool.Contexts[id] != desktopObject)
					desktopObjectPool.Contexts.Add((Context)desktopObject);
			}
			else if (desktopObject.GetType().IsSubclassOf(typeof(DocumentWindow)))
			{
				//DocumentWindows
				if (desktopObjectPool.DocumentWindows[id] != desktopObject)
					desktopObjectPool.DocumentWindows.Add((DocumentWindow) desktopObject);
			}
			else if (desktopObject.GetType().IsSubclassOf(typeof(HostedControlDescription)))
			{
				//HostedControlDescriptions
				if (desktopObjectPool.HostedControlDescriptions[id] != desktopObject)
					desktopObjectPool.HostedControlDescriptions.Add((HostedControlDescription)desktopObject);
			}
			else if (desktopObject.GetType().IsSubclassOf(typeof(Menubar)))
			{
				//Menubars
				if (desktopObjectPool.Menubars[id] != desktopObject)
					desktopObjectPool.Menubars.Add((Menubar)desktopObject);
			}
			else if (desktopObject.GetType().IsSubclassOf(typeof(ModalForm)))
			{
				//ModalFormCollection
				if (desktopObjectPool.ModalFormCollection[id] != desktopObject)
					desktopObjectPool.ModalFormCollection.Add((ModalForm)desktopObject);
			}
			else if (desktopObject.GetType().IsSubclassOf(typeof(StatusbarPanelDescription)))
			{
				//StatusbarPanels
				if (desktopObjectPool.StatusbarPanels[id] != desktopObject)
					desktopObjectPool.StatusbarPanels.Add((StatusbarPanelDescription)desktopObject);
			}
			else if (desktopObject.GetType().IsSubclassOf(typeof(Statusbar)))
			{
				//Statusbars
				if (desktopObjectPool.Statusbars[id] != desktopObject)
					desktopObjectPool.Statusbars.Add((Statusbar)desktopObject);
			}
			else if (desktopObject.GetType().IsSubclassOf(typeof(Toolbar)))
			{
				//Toolbars
				if (desktopObjectPool.Toolbars[id] != desktopObject)
					desktopObjectPool.Toolbars.Add((Toolbar)desktopObject);
			}
			else if (desktopObject.GetType().IsSubclassOf(typeof(ToolWindow)))
			{
				//ToolWindows
				if (desktopObjectPool.ToolWindows[id] != desktopObject)
					desktopObjectPool.ToolWindows.Add((ToolWindow)desktopObject);
			}
			else if (desktopObject.GetType().IsSubclassOf(typeof(UserFriendlyName)))
			{
				//UserFriendlyNames
				if (desktopObjectPool.UserFriendlyNames[id] != desktopObject)
					desktopObjectPool.UserFriendlyNames.Add((UserFriendlyName)desktopObject);
			}
		}

		/// <summary>
		/// Gets the object.
		/// </summary>
		/// <param name="id">The object ID.</param>
		protected DesktopObject GetObject(string id)
		{
			// A missing id returns null. An entry that is not a DesktopObject throws
			// InvalidCastException.
			return (DesktopObject)_objectTable[id];
		}
	}
}
