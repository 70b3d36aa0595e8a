using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Callalor.DDP.FoundationObjects.Services;

using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.UserFriendlyNames;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.DesktopObjects;

using Action = Callalor.DDP.DesktopObjects.Actions.Action;
using ContextMenu = Callalor.DDP.DesktopObjects.Actions.ContextMenu;

namespace Callalor.DDP.ApplicationBaseClasses
{
    /// <summary>
    /// Base class for helper classes to initialize or destroy object pools.
    /// </summary>
    public class DesktopObjectPoolHelperFoundation
    {
        /// <summary>
        /// Stores all objects created for the current object pool. Will be initialized in the constructor.
        /// </summary>
        private readonly Hashtable _objectTable;
        /// <summary>
        /// Contains the primary category name. May remain empty.
        /// </summary>
        private readonly string _category = string.Empty;
        /// <summary>
        /// Contains the base name of the assembly resources. This is the filename of the resource assemblies
        /// without country and culture extension.
        /// May remain empty.
        /// </summary>
        private readonly string _resourceType = string.Empty;
        /// <summary>
        /// Reference to the DesktopApplicationManager.
        /// </summary>
        protected IDesktopApplicationManager applicationManager;
        /// <summary>
        /// Reference to the AssemblyResourceDescription which is added to the object pool. This object is used to
        /// connect references to resources, which are within the current resource assembly set up by the
        /// language packages.
        /// </summary>
        protected AssemblyResourceDescription assemblyResourceDescription;
        /// <summary>
        /// Reference to the DesktopObjectPool.
        /// </summary>
        protected DesktopObjectPool desktopObjectPool;
        /// <summary>
        /// Reference to the DesktopFrameManager.
        /// </summary>
        protected IDesktopFrameManager frameManager;
        /// <summary>
        /// Flag used for declaring the functions to add to use the ID as token as default.
        /// This means, that the ID strings are equal to the token to use for the string length of display texts.
        /// </summary>
        protected bool useDefaultTokens;

        /// <summary>
        /// Constructor for the helper. Initializes the object holding all created objects.
        /// 
        /// <seealso cref="DesktopObjectPoolHelperFoundation(string,string)"/>
        /// </summary>
        /// <param name="resourceType">This parameter is optional. See <see cref="DesktopObjectPoolHelperFoundation(string,string)"/> for details.</param>
        public DesktopObjectPoolHelperFoundation(string resourceType)
        {
            _resourceType = resourceType;

            _objectTable = new Hashtable();
        }

        /// <summary>
        /// Constructor for the helper. Initializes the object holding all created objects
        /// and defines the primary category name.
        ///
        /// <seealso cref="DesktopObjectPoolHelperFoundation(string)"/>
        /// </summary>
        /// <param name="resourceType">
        /// This parameter is optional. The primary resource type to be used for the assembly
        /// resources definition. If empty, only the current resource assembly will be used. The assembly
        /// resource descriptions for the primary category will be created with a call
        /// to the SetText function if this category is specified.
        /// </param>
        /// <param name="category">
        /// This parameter is optional. The category to be used as primary category for this
        /// object pool. Remains empty if not specified.
        /// </param>
        public DesktopObjectPoolHelperFoundation(string resourceType, string category)
        {
            _resourceType = resourceType;

            _objectTable = new Hashtable();

            _category = category;
        }

        /// <summary>
        /// Gets a value that specifies the ObjectTable Hashtable.
        /// </summary>
        protected Hashtable ObjectTable
        {
            get { return _objectTable; }
        }

        /// <summary>
        /// This is called once per pool preparation. Each call adds a new description, and all
        /// later Set* calls link to the latest one.
        /// </summary>
        private void AddResourceDescription()
        {
            // init the assembly resource description (to connect to reference strings within the resource assembly, which is set by the language packages)
            assemblyResourceDescription = desktopObjectPool.NewAssemblyResourceDescription();

            // base name: **Res.dll (eg. HMIAppE8Res.dll)
            assemblyResourceDescription.BaseName = _resourceType;

            // current assembly name
            string assemblyName = System.Reflection.Assembly.GetAssembly(GetType()).GetName().Name;
            // The assembly name is taken from the runtime type. A derived helper in another
            // assembly therefore points to its own assembly, not to this one.
            assemblyResourceDescription.Assembly = assemblyName;

            // This is registered in the pool before any object takes a resource reference to it.
            desktopObjectPool.ResourceDescriptions.Add(assemblyResourceDescription);
        }

        /// <summary>
        /// withFallback decides what happens when no token is given. True uses the ID as token, so
        /// the text always has a key. False leaves the token unset.
        /// </summary>
        private void SetText(ResourceItem resString, string id, string token, bool withFallback)
        {
            // The resource item may be null. It is then skipped and no description link is made.
            if (resString == null)
                return;

            // reference the resource item to the assembly resource description object
            resString.ResourceDescription.SetByObject(assemblyResourceDescription);

            // An empty string counts as no token, the same as null.
            if (!string.IsNullOrEmpty(token))
                resString.Token = token;
            else if (withFallback)
                resString.Token = id;
        }

        /// <summary>
        /// Sets the ResourceItem reference object.
        /// </summary>
        /// <param name="resIcon">The (unassigned) ResourceItem reference to be assigned.</param>
        /// <param name="token">The token key to be set for the ResourceItem object.</param>
        private void SetIcon(ResourceItem resIcon, string token)
        {
            // A null or empty token leaves the icon linked to the assembly resources but without a
            // key.
            if (resIcon == null)
                return;

            // reference the resource item to the assembly resource description object
            resIcon.ResourceDescription.SetByObject(assemblyResourceDescription);

            if (!string.IsNullOrEmpty(token))
                resIcon.Token = token;
        }

        /// <summary>
        /// Sets the ResourceItem reference object.
        /// </summary>
        /// <param name="resImage">The (unassigned) ResourceItem reference to be assigned.</param>
        /// <param name="token">The token key to be set for the ResourceItem object.</param>
        private void SetImage(ResourceItem resImage, string token)
        {
            // This works like SetIcon, applied to the image item.
            if (resImage == null)
                return;

            // reference the resource item to the assembly resource description object
            resImage.ResourceDescription.SetByObject(assemblyResourceDescription);

            if (!string.IsNullOrEmpty(token))
                resImage.Token = token;
        }

        /// <summary>
        /// Allocates and initializes the DesktopObjectPool object.
        /// Using a guid set to Guid.NewGuid.ToString().
        ///
        /// <seealso cref="PrepareDesktopObjectPool(string)"/>
        /// </summary>
        protected void PrepareDesktopObjectPool()
        {
            // Each call makes a new random GUID, so the pool never keeps the same identity between
            // runs.
            PrepareDesktopObjectPool(Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Allocates and initializes the DesktopObjectPool object.
        /// </summary>
        protected void PrepareDesktopObjectPool(string guid)
        {
            // init the desktop object pool
            desktopObjectPool = DesktopObjectPool.NewDesktopObjectPool();
            // Only the empty string keeps the pool's own default GUID. A null is passed on as the
            // GUID.
            if (guid != string.Empty)
                desktopObjectPool.GUID = guid;

            // we use this object as the owner object of the desktop object pool; this can be queried by the service
            desktopObjectPool.OwnerObject = this;

            // The resource description must exist before the category texts below are linked.
            AddResourceDescription();

            // set category (if primary category name is set)
            if (_category != string.Empty)
            {
                // No Name is set on this category. It is found only through the fixed table key
                // "Category".
                var objCategory = desktopObjectPool.NewActionCategory();
                // Both texts use the category name itself as token. No fallback is used, because
                // the token is always present.
                SetText(objCategory.DisplayText, _category, _category, false);
                // For example, category "Motion" gives the token "MotionDescription".
                SetText(objCategory.Description, _category + "Description", _category + "Description", false);
                desktopObjectPool.ActionCategories.Add(objCategory);

                // stored in object table
                ObjectTable.Add("Category", objCategory);
            }

            // Event subscriptions are made here. Each preparation without a Destroy in between
            // adds the handlers again, so they run once per subscription.
            GetFrameManagerReference();
            GetApplicationManagerReference();
        }

        /// <summary>
        /// Passes the filled DesktopObjectPool object to the DesktopObjectPoolManager to make it official.
        /// </summary>
        protected void CreateDesktopObjectPool()
        {
            // pass to desktop object pool manager
            var poolManager =
                ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as
                IDesktopObjectPoolManager;
            // If the pool manager service is not available, the pool is never registered, and no
            // error is raised.
            if (poolManager != null) poolManager.CreateDesktopObjectPool(desktopObjectPool);
        }

        /// <summary>
        /// Destroys the current desktop object pool if no toolbar or menu (TargetObjectFrameReference)
        /// references it. If so, the desktop object pool object is locked and not allowed to destroy.
        /// </summary>
        protected void DestroyDesktopObjectPool()
        {
            // destroy pool
            var poolManager =
                ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as
                IDesktopObjectPoolManager;
            // Without a pool manager or a pool, no destroy happens. The frame events are still
            // unsubscribed below.
            if (poolManager != null && desktopObjectPool != null)
            {
                poolManager.DestroyDesktopObjectPool(desktopObjectPool);
                // The owner link is cleared only after the manager has processed the pool, so the
                // manager can still query it during destruction.
                desktopObjectPool.OwnerObject = null;
            }

            // The frame manager events are removed after the pool is destroyed. This stops
            // Desktop_Started and QueryClose from reaching a helper whose pool is gone.
            ClearFrameManagerReference();
        }

        /// <summary>
        /// Gets the reference to the FrameManager.
        /// </summary>
        protected void GetFrameManagerReference()
        {
            // get reference to the frame manager
            frameManager =
                ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as
                IDesktopFrameManager;
            // If the frame manager service is missing, no start or close callbacks are ever
            // delivered.
            if (frameManager != null)
            {
                frameManager.Events.DesktopStarted += Desktop_Started;
                frameManager.Events.DesktopQueryClose += FrameWindow_QueryClose;
            }
        }

        /// <summary>
        /// Gets the reference to the ApplicationManager.
        /// </summary>
        protected void GetApplicationManagerReference()
        {
            // get reference to the application manager
            applicationManager =
                ServiceManager.GetInstance().QueryService(DesktopApplicationManagerService.GUID) as
                IDesktopApplicationManager;
        }

        /// <summary>
        /// Decrements the reference to the FrameManager.
        /// </summary>
        protected void ClearFrameManagerReference()
        {
            // clear event handlers and the frame manager object
            if (frameManager != null)
            {
                // The unsubscribe order is the reverse of the subscribe order. Removing a handler
                // that was never added does nothing.
                frameManager.Events.DesktopQueryClose -= FrameWindow_QueryClose;
                frameManager.Events.DesktopStarted -= Desktop_Started;
            }

            // This is set to null even when it was already null, so a second Destroy is harmless
            // here.
            frameManager = null;
        }

        /// <summary>
        /// Eventhandler for the DesktopFrameManager close event. Overriden by the designer methods.
        /// </summary>
        protected void FrameWindow_QueryClose(object sender, DesktopQueryCloseEventArgs args)
        {
            // The args are passed by reference, so an override could replace the local copy. The
            // event source keeps its original object.
            DoQueryClose(ref args);
        }

        /// <summary>
        /// Empty placeholder for the designer methods.
        /// Raised when the Desktop application is closed but BEFORE closing.
        /// Can be used to cancel the closing process.
        /// </summary>
        protected virtual void DoQueryClose(ref DesktopQueryCloseEventArgs args)
        {
        }

        /// <summary>
        /// See <see cref="DoDesktopStarted"/> for details.
        /// </summary>
        protected void Desktop_Started(object sender, EventArgs args)
        {
            DoDesktopStarted();
        }

        /// <summary>
        /// Empty placeholder for the designer methods.
        /// Is raised when the Desktop is started.
        /// Raised after the Startup view is selected and invalidated.
        /// </summary>
        protected virtual void DoDesktopStarted()
        {
        }

        /// <summary>
        /// Creates a new ActionSubListItem object and stores it in the pool object hashtable.
        /// The text authority is determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created action object.</param>
        /// <returns>Returns the created object.</returns>
        protected ActionSubListItem AddActionSubListItem(string id)
        {
            // With default tokens, the ID becomes the text token. Without them, null is passed,
            // and SetText still falls back to the ID because withFallback is true.
            return AddActionSubListItem(id, useDefaultTokens ? id : null, null);
        }

        /// <summary>
        /// Creates a new ActionSubListItem object and stores it in the pool object hashtable.
        /// If a valid containerID is specified the item is added automatically to this container.
        /// 
        /// <seealso cref="AddItemToContainer"/>
        /// </summary>
        /// <param name="id">ID string to store the created action object.</param>
        /// <param name="textToken">Token for the text assembly resource description.</param>
        /// <param name="containerID">ID string of the action container the item is added to.</param>
        /// <returns>Returns the created object.</returns>
        protected ActionSubListItem AddActionSubListItem(string id, string textToken, string containerID)
        {
            var actionItem = desktopObjectPool.NewActionSubListItem();
            actionItem.Name = id;
            // Fallback is on, so the text key is never left unset.
            SetText(actionItem.Text, id, textToken, true);
            actionItem.ActionViewStyle = ActionViewStyle.DefaultStyle;

            // The ID must be unique in the table. It is added before placing, because
            // AddItemToContainer looks the item up by this ID.
            ObjectTable.Add(id, actionItem);

            if (!string.IsNullOrEmpty(containerID))
                AddItemToContainer(id, containerID);

            return actionItem;
        }

        /// <summary>
        /// Creates a new ActionGroupSlotItem object.
        /// If a valid containerID is specified the item is added automatically to this container.
        /// The slot contents can be configured by the project engineer.
        /// </summary>
        /// <param name="id">ID string to store the created action object.</param>
        /// <param name="slotGUID">Guid string of the desktop object pool the slot object belongs to.</param>
        /// <param name="containerID">ID string of the action container the item is added to.</param>
        /// <returns>Returns the created object.</returns>
        protected ActionGroupSlotItem AddActionGroupSlotItem(string id, string slotGUID, string containerID)
        {
            var actionSlotItem = desktopObjectPool.NewActionGroupSlotItem();
            actionSlotItem.Name = id;
            // Unlike the pool, a null or empty slotGUID is assigned as it is.
            actionSlotItem.GUID = slotGUID;

            // The slot is not added to any pool collection. It reaches the pool only through a
            // container.
            ObjectTable.Add(id, actionSlotItem);

            if (!string.IsNullOrEmpty(containerID))
                AddItemToContainer(id, containerID);

            return actionSlotItem;
        }

        /// <summary>
        /// Creates a new ActionSeparatorItem object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created action object.</param>
        /// <returns>Returns the created object.</returns>
        protected ActionSeparatorItem AddActionSeparatorItem(string id)
        {
            var actionSeparatorItem = desktopObjectPool.NewActionSeparatorItem();
            actionSeparatorItem.Name = id;

            // Separators live only in the object table until they are placed in a container.
            ObjectTable.Add(id, actionSeparatorItem);

            return actionSeparatorItem;
        }

        /// <summary>
        /// Creates a new ActionSeparatorItem object and stores it in the pool object hashtable.
        /// If a valid containerID is specified the item is added automatically to this container.
        /// </summary>
        /// <param name="id">ID string to store the created action object.</param>
        /// <param name="containerID">ID string of the action container the item is added to.</param>
        /// <returns>Returns the created object.</returns>
        protected ActionSeparatorItem AddActionSeparatorItem(string id, string containerID)
        {
            // The item is created and stored first, because AddItemToContainer needs the table
            // entry.
            var actionSeparatorItem = AddActionSeparatorItem(id);

            if (!string.IsNullOrEmpty(containerID))
                AddItemToContainer(id, containerID);

            return actionSeparatorItem;
        }

        /// <summary>
        /// Creates a new ActionGroup object and stores it in the pool object hashtable.
        /// The ActionGroup is designed to hold a list of ActionItem objects for use
        /// </summary>
        /// <param name="id">ID string to store the created action group object.</param>
        /// <returns>Returns the created object.</returns>
        protected ActionGroup AddActionGroup(string id)
        {
            var actionGroup = desktopObjectPool.NewActionGroup();
            actionGroup.Name = id;

            // add to pool
            desktopObjectPool.ActionGroups.Add(actionGroup);

            // stored in object table
            ObjectTable.Add(id, actionGroup);

            return actionGroup;
        }

        /// <summary>
        /// Creates a new Toolbar object and stores it in the pool object hashtable.
        /// The text authority is determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created toolbar object.</param>
        /// <returns>Returns the created object.</returns>
        protected Toolbar AddToolbar(string id)
        {
            // The title token is the ID itself. Fallback also makes the ID the token when this is
            // null.
            return AddToolbar(id, useDefaultTokens ? id : null);
        }

        /// <summary>
        /// Creates a new Toolbar object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created toolbar object.</param>
        /// <param name="titleToken">Token for the text assembly resource description.</param>
        /// <returns>Returns the created object.</returns>
        protected Toolbar AddToolbar(string id, string titleToken)
        {
            var toolbar = desktopObjectPool.NewToolbar();
            toolbar.Name = id;
            SetText(toolbar.Title, id, titleToken, true);

            // pool add
            desktopObjectPool.Toolbars.Add(toolbar);

            // to table
            ObjectTable.Add(id, toolbar);

            return toolbar;
        }

        /// <summary>
        /// Stores the action or group with the specified ID to the specified container with the other ID.
        /// </summary>
        /// <param name="actionID">ID of the action or group</param>
        /// <param name="containerID">ID of the container (actionGroup or ActionContainer)</param>
        /// <returns>The action which was found with the specified actionID or null</returns>
        protected ActionGroupItem AddItemToContainer(string actionID, string containerID)
        {
            // The item is looked up by ID, so it must already be in the object table. An unknown
            // ID, or an entry that is not a DesktopObject, returns null and changes nothing.
            var actionOrGroup = ObjectTable[actionID] as Callalor.DDP.DesktopObjects.DesktopObject;

            // check action or group
            if (actionOrGroup == null) return null;

            ActionGroupItem actionGroupItem;
            // when not a group it is an action that must be embedded into an action view item object first
            // otherwise it is an action group
            if (actionOrGroup.GetType().IsSubclassOf(typeof(Action)))
            {
                // new action view item
                var actionViewItem = desktopObjectPool.NewActionViewItem();
                actionViewItem.ActionReference.SetByObject(actionOrGroup as Action);
                actionViewItem.ActionViewStyle = ActionViewStyle.DefaultStyle;
                // The view item's name is the action ID followed by the container ID, for example
                // "Save" + "FileMenu" gives "SaveFileMenu". The same action can then sit in
                // several containers under different names. This name is not added to the object
                // table.
                actionViewItem.Name = actionID + containerID;

                actionGroupItem = actionViewItem;
            }
            else if (actionOrGroup.GetType().IsSubclassOf(typeof(ActionGroupItem)))
            {
                // Items that already are group items, such as sublists, slots, separators and view
                // items, are placed as they are. They are not wrapped.
                actionGroupItem = actionOrGroup as ActionGroupItem;
            }
            else
            {
                return null;
            }

            // check container 
            var containerOrGroup = ObjectTable[containerID];
            // If the container ID is not in the table, the item is returned without being placed.
            // A wrapped action's new view item then belongs to no container.
            if (containerOrGroup == null)
                return actionGroupItem;

            // embed into container object or group object (as it own as the method callers)
            if (containerOrGroup.GetType().IsSubclassOf(typeof(ActionContainer)))
            {
                var container = containerOrGroup as ActionContainer;
                if (container != null)
                    container.SubItems.Add(actionGroupItem);
            }
            else if (containerOrGroup.GetType().IsSubclassOf(typeof(ActionSubListItem)))
            {
                var sublist = containerOrGroup as ActionSubListItem;
                if (sublist != null)
                    sublist.SubItems.Add(actionGroupItem);
            }

            return actionGroupItem;
        }

        /// <summary>
        /// Creates a new HostedUserControlDescription object and stores it in the pool object and the hashtable.
        /// The Desktop.exe uses its own unique GUIDs for internal purposes.
        /// Therefore it is hard to use its fixed GUID from the designer methods.
        /// </summary>
        /// <param name="id">ID string to store the created user control description.</param>
        /// <param name="assemblyName">The name of the user control containing assembly without file name extension.</param>
        /// <param name="assemblyType">Complete name of the user control object including its namespace.</param>
        /// <param name="guid">Unique ID for the control type (optional)</param>
        /// <returns>Returns the created object.</returns>
        /// 
        protected HostedUserControlDescription AddHostedUserControlDescription(string id, string assemblyName,
                                                                               string assemblyType, string guid)
        {
            var userControlDesc = desktopObjectPool.NewHostedUserControlDescription();

            // An empty guid keeps the generated GUID. A null is assigned as it is.
            if (guid != string.Empty)
                userControlDesc.GUID = guid;

            userControlDesc.Name = id;
            userControlDesc.AssemblyName = assemblyName;
            userControlDesc.ControlTypeName = assemblyType;

            desktopObjectPool.HostedControlDescriptions.Add(userControlDesc);

            ObjectTable.Add(id, userControlDesc);
            return userControlDesc;
        }

        /// <summary>
        /// Creates a new HostedUserControlDescription object and stores it in the pool object and the hashtable.
        /// (See <see cref="AddHostedUserControlDescription(string,string,string,string)"/> for details.)
        /// </summary>
        /// <param name="id">ID string to store the created user control description.</param>
        /// <param name="assemblyName">The name of the user control containing assembly without file name extension.</param>
        /// <param name="assemblyType">Complete name of the user control object including its namespace.</param>
        /// <returns>Returns the created object.</returns>
        /// 
        protected HostedUserControlDescription AddHostedUserControlDescription(string id, string assemblyName,
                                                                               string assemblyType)
        {
            return AddHostedUserControlDescription(id, assemblyName, assemblyType, string.Empty);
        }

        /// <summary>
        /// Creates a new ToolWindow object and stores it in the pool object hashtable.
        /// The text authorities are determined by the assigned assembly resource descriptions and have
        /// the **Title or **Icon postfix as ID for the default tokens.
        /// </summary>
        /// <param name="id">ID string to store the created tool window object.</param>
        /// <returns>Returns the created object.</returns>
        protected ToolWindow AddToolWindow(string id)
        {
            // For example, "Trend" gives the title token "TrendTitle" and the icon token
            // "TrendIcon". Without default tokens, the title still falls back to the ID, and the
            // icon gets no token.
            return AddToolWindow(id, useDefaultTokens ? id + "Title" : null,
                                 useDefaultTokens ? id + "Icon" : null);
        }

        /// <summary>
        /// Creates a new ToolWindow object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created tool window object.</param>
        /// <param name="titleToken">Token for the title text assembly resource description.</param>
        /// <param name="iconToken">Token for the icon resource description.</param>
        /// <returns>Returns the created object.</returns>
        protected ToolWindow AddToolWindow(string id, string titleToken, string iconToken)
        {
            var toolWindow = desktopObjectPool.NewToolWindow();
            toolWindow.Name = id;
            // A null title token falls back to the plain ID, not to the ID with "Title" appended.
            SetText(toolWindow.Title, id, titleToken, true);
            SetIcon(toolWindow.Icon, iconToken);

            // add to pool
            desktopObjectPool.ToolWindows.Add(toolWindow);

            // stored in object table
            ObjectTable.Add(id, toolWindow);

            return toolWindow;
        }

        /// <summary>
        /// Creates a new ToolWindow object and stores it in the pool object hashtable.
        /// The text authorities are determined by the assigned assembly resource descriptions and have
        /// the **Title or **Icon postfix as ID for the default tokens.
        /// </summary>
        /// <param name="id">ID string to store the created tool window object.</param>
        /// <param name="defPos">Defines the predefined position for the window.</param>
        /// <returns>Returns the created object.</returns>
        protected ToolWindow AddToolWindow(string id, ToolWindowDefaultPosition defPos)
        {
            return AddToolWindow(id, useDefaultTokens ? id + "Title" : null,
                                 useDefaultTokens ? id + "Icon" : null, defPos);
        }

        /// <summary>
        /// Creates a new ToolWindow object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created tool window object.</param>
        /// <param name="titleToken">Token for the title text assembly resource description.</param>
        /// <param name="iconToken">Token for the icon resource description.</param>
        /// <param name="defPos">Defines the predefined position for the window.</param>
        /// <returns>Returns the created object.</returns>
        protected ToolWindow AddToolWindow(string id, string titleToken, string iconToken, ToolWindowDefaultPosition defPos)
        {
            var toolWindow = desktopObjectPool.NewToolWindow();
            toolWindow.Name = id;
            SetText(toolWindow.Title, id, titleToken, true);
            SetIcon(toolWindow.Icon, iconToken);
            toolWindow.DefaultPosition = defPos;

            // add to pool
            desktopObjectPool.ToolWindows.Add(toolWindow);

            // stored in object table
            ObjectTable.Add(id, toolWindow);

            return toolWindow;
        }

        /// <summary>
        /// Creates a new ToolWindow object and stores it in the pool object hashtable.
        /// The text authorities are determined by the assigned assembly resource descriptions and have
        /// the **Title or **Icon postfix as ID for the default tokens.
        /// </summary>
        /// <param name="id">ID string to store the created tool window object.</param>
        /// <param name="defPos">Defines the predefined position for the window.</param>
        /// <param name="active">Specifies if the caption text symbolizes an active or inactive window.</param>
        /// <returns>Returns the created object.</returns>
        protected ToolWindow AddToolWindow(string id, ToolWindowDefaultPosition defPos, bool active)
        {
            return AddToolWindow(id, useDefaultTokens ? id + "Title" : null,
                                 useDefaultTokens ? id + "Icon" : null, defPos, active);
        }

        /// <summary>
        /// Creates a new ToolWindow object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created tool window object.</param>
        /// <param name="titleToken">Token for the title text assembly resource description.</param>
        /// <param name="iconToken">Token for the icon resource description.</param>
        /// <param name="defPos">Defines the predefined position for the window.</param>
        /// <param name="active">Specifies if the caption text symbolizes an active or inactive window.</param>
        /// <returns>Returns the created object.</returns>
        protected ToolWindow AddToolWindow(string id, string titleToken, string iconToken,
                                           ToolWindowDefaultPosition defPos,
                                           bool active)
        {
            var toolWindow = desktopObjectPool.NewToolWindow();
            toolWindow.Name = id;
            SetText(toolWindow.Title, id, titleToken, true);
            SetIcon(toolWindow.Icon, iconToken);
            toolWindow.DefaultPosition = defPos;
            toolWindow.Active = active;

            // add to pool
            desktopObjectPool.ToolWindows.Add(toolWindow);

            // stored in object table
            ObjectTable.Add(id, toolWindow);

            return toolWindow;
        }

        /// <summary>
        /// Creates a new DocumentWindow object and stores it in the pool object hashtable.
        /// The text authorities are determined by the assigned assembly resource descriptions
        /// and use the **Title / **Icon postfix to the ID for use of default tokens.
        /// </summary>
        /// <param name="id">ID string to store the created document window object.</param>
        /// <returns>Returns the created object.</returns>
        protected DocumentWindow AddDocumentWindow(string id)
        {
            // The same suffix rule holds as for tool windows: "Doc" gives "DocTitle" and
            // "DocIcon".
            return AddDocumentWindow(id, useDefaultTokens ? id + "Title" : null,
                                         useDefaultTokens ? id + "Icon" : null);
        }

        /// <summary>
        /// Creates a new DocumentWindow object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created document window object.</param>
        /// <param name="titleToken">Token for the title text assembly resource description.</param>
        /// <param name="iconToken">Token for the icon resource description.</param>
        /// <returns>Returns the created object.</returns>
        protected DocumentWindow AddDocumentWindow(string id, string titleToken, string iconToken)
        {
            var document = desktopObjectPool.NewDocumentWindow();
            document.Name = id;
            SetText(document.Title, id, titleToken, true);
            SetIcon(document.Icon, iconToken);

            // add to pool
            desktopObjectPool.DocumentWindows.Add(document);

            // stored in object table
            ObjectTable.Add(id, document);

            return document;
        }

        /// <summary>
        /// Sets the hosted control relation for a window object (i.e. tool window object).
        /// </summary>
        /// <param name="windowID">The unique ID for the window as stored with the Add*Window members.</param>
        /// <param name="controlDescID">The unique ID for the hosted control description as stored with the Add*ControlDescription members.</param>
        protected void SetHostedControl(string windowID, string controlDescID)
        {
            // Either lookup may be null. A missing window does nothing, and a missing description
            // is passed on as null.
            var window = ObjectTable[windowID] as Window;
            var hostedControlDescription = ObjectTable[controlDescID] as HostedControlDescription;
            if (window != null)
                window.WindowHostedControl.SetByObject(hostedControlDescription);
        }

        /// <summary>
        /// Creates a new UserFriendlyName object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">Unique ID string for the user friendly name entry. Will be stored to the object pool.</param>
        /// <param name="friendlyName">The unique name as string.</param>
        /// <returns>Returns the created UserFriendlyName object.</returns>
        protected UserFriendlyName AddUserFriendlyName(string id, string friendlyName)
        {
            // init user friendly name description
            var friendlyNameObject = desktopObjectPool.NewUserFriendlyName();
            friendlyNameObject.FriendlyName = friendlyName;
            friendlyNameObject.Name = id;

            // add (register) to pool
            desktopObjectPool.UserFriendlyNames.Add(friendlyNameObject);

            // store object in cross-reference hashtable for finding it when processing the next reference(s)
            ObjectTable.Add(id, friendlyNameObject);

            return friendlyNameObject;
        }

        /// <summary>
        /// Creates a new HostedCOMControlDescription object and stores it in the pool object and the hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created COM control description.</param>
        /// <param name="progID">ProgID of the COM control.</param>
        /// <param name="guid">Unique ID for the control description.</param>
        /// <returns>Returns the created object.</returns>
        protected HostedCOMControlDescription AddCOMControlDescription(string id, string progID, string guid)
        {
            // create COM control description
            var comControlDescription = desktopObjectPool.NewHostedCOMControlDescription();
            comControlDescription.ProgID = progID;
            comControlDescription.Name = id;
            comControlDescription.GUID = guid;

            // add (register) to pool
            desktopObjectPool.HostedControlDescriptions.Add(comControlDescription);

            // store object in cross-reference hashtable for finding it when processing the next reference(s)
            ObjectTable.Add(id, comControlDescription);

            return comControlDescription;
        }

        /// <summary>
        /// Creates a new ActionCategory object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created action category object.</param>
        /// <returns>Returns the created object.</returns>
        protected ActionCategory AddActionCategory(string id)
        {
            var objCategory = desktopObjectPool.NewActionCategory();
            objCategory.Name = id;

            // add to pool
            desktopObjectPool.ActionCategories.Add(objCategory);

            ObjectTable.Add(id, objCategory);

            return objCategory;
        }

        /// <summary>
        /// Creates a new Context object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created context category object.</param>
        /// <returns>Returns the created object.</returns>
        protected Context AddContext(string id)
        {
            var objContext = desktopObjectPool.NewContext();
            objContext.Name = id;

            // add to pool
            desktopObjectPool.Contexts.Add(objContext);

            ObjectTable.Add(id, objContext);

            return objContext;
        }

        /// <summary>
        /// Creates a new KeyStrokeContext object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created key stroke context object.</param>
        /// <returns>Returns the created object.</returns>
        protected KeyStrokeContext AddKeyStrokeContext(string id)
        {
            var objKeyStrokeContext = desktopObjectPool.NewKeyStrokeContext();
            objKeyStrokeContext.Name = id;

            // add to pool
            desktopObjectPool.Contexts.Add(objKeyStrokeContext);

            ObjectTable.Add(id, objKeyStrokeContext);

            return objKeyStrokeContext;
        }

        /// <summary>
        /// Creates a new URI label entry for the MF5 internal WebView function.
        /// </summary>
        /// <param name="id">ID string to store the created URI label.</param>
        /// <param name="URI">The URI string or relative URI string with "!" (i.e.: "res://!index.html" or "index.html") prefix.</param>
        /// <returns>Returns the created object.</returns>
        protected HostedURIDescription AddURIDescription(string id, string URI)
        {
            HostedURIDescription uriDescription = desktopObjectPool.NewHostedURIDescription();
            uriDescription.Name = id;
            // System.Uri accepts absolute and relative strings and throws UriFormatException for an
            // invalid one. This happens before anything is added to the pool or the table.
            uriDescription.URI = new System.Uri(URI, UriKind.RelativeOrAbsolute);

            // URI descriptions share the hosted control collection with user control and COM
            // descriptions.
            desktopObjectPool.HostedControlDescriptions.Add(uriDescription);

            ObjectTable.Add(id, uriDescription);
            return uriDescription;
        }

        /// <summary>
        /// Creates a new Menubar object and stores it in the pool object hashtable.
        /// The text authority is determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created menu bar object.</param>
        /// <returns>Returns the created object.</returns>
        protected Menubar AddMenubar(string id)
        {
            return AddMenubar(id, useDefaultTokens ? id : null);
        }

        /// <summary>
        /// Creates a new Menubar object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created menu bar object.</param>
        /// <param name="titleToken">Token for the text assembly resource description.</param>
        /// <returns>Returns the created object.</returns>
        protected Menubar AddMenubar(string id, string titleToken)
        {
            var menubar = desktopObjectPool.NewMenubar();
            menubar.Name = id;
            SetText(menubar.Title, id, titleToken, true);

            // pool add
            desktopObjectPool.Menubars.Add(menubar);

            // to table
            ObjectTable.Add(id, menubar);

            return menubar;
        }

        /// <summary>
        /// Creates a new ModalForm object and stores it in the pool object hashtable.
        /// The ModalForm object is the Desktop alternative to using a plain WinForm.Form object
        /// with ShowModal() method. The usage within managed code is similar.
        /// The text authorities are determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created modal form object.</param>
        /// <returns>Returns the created object.</returns>
        protected ModalForm AddModalForm(string id)
        {
            // Modal forms use the "Title" suffix, unlike toolbars and menu bars, which use the
            // plain ID.
            return AddModalForm(id, useDefaultTokens ? id + "Title" : null);
        }

        /// <summary>
        /// Creates a new ModalForm object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created modal form object.</param>
        /// <param name="titleToken">Token for the title assembly resource description.</param>
        /// <returns>Returns the created object.</returns>
        protected ModalForm AddModalForm(string id, string titleToken)
        {
            var modalForm = desktopObjectPool.NewModalForm();
            modalForm.Name = id;
            SetText(modalForm.Title, id, titleToken, true);

            // add to pool
            desktopObjectPool.ModalFormCollection.Add(modalForm);

            // stored in object table
            ObjectTable.Add(id, modalForm);

            return modalForm;
        }

        /// <summary>
        /// Creates a new Statusbar object and stores it in the pool object hashtable.
        /// This statusbar will not be added automatically to the view. Use the statusbarPtr
        /// of the View container to set it manually.
        /// </summary>
        /// <param name="id">ID string to store the created statusbar object.</param>
        /// <returns>Returns the created object.</returns>
        protected Statusbar AddStatusbar(string id)
        {
            var statusbar = desktopObjectPool.NewStatusbar();
            statusbar.Name = id;

            // add to pool
            desktopObjectPool.Statusbars.Add(statusbar);

            // stored in object table
            ObjectTable.Add(id, statusbar);

            return statusbar;
        }

        /// <summary>
        /// Creates a new StatusbarTextPanelDescription object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created statusbar panel description object.</param>
        /// <returns>Returns the created object.</returns>
        protected StatusbarTextPanelDescription AddStatusbarTextPanelDescription(string id)
        {
            var textPanel = desktopObjectPool.NewStatusbarTextPanelDescription();
            textPanel.Name = id;

            // add to pool
            desktopObjectPool.StatusbarPanels.Add(textPanel);

            // stored in object table
            ObjectTable.Add(id, textPanel);

            return textPanel;
        }

        /// <summary>
        /// Creates a new StatusbarTextPanelDescription object and stores it in the pool object hashtable.
        /// The text authority is determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created statusbar panel description object.</param>
        /// <param name="textToken">Token for the text assembly resource description.</param>
        /// <returns>Returns the created object.</returns>
        protected StatusbarTextPanelDescription AddStatusbarTextPanelDescription(string id, string textToken)
        {
            var textPanel = desktopObjectPool.NewStatusbarTextPanelDescription();
            textPanel.Name = id;
            // No fallback applies here. A null or empty token leaves the panel text without a
            // resource key.
            SetText(textPanel.Text, id, textToken, false);

            // add to pool
            desktopObjectPool.StatusbarPanels.Add(textPanel);

            // stored in object table
            ObjectTable.Add(id, textPanel);

            return textPanel;
        }

        /// <summary>
        /// Creates a new StatusbarControlPanelDescription object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created statusbar panel description object.</param>
        /// <returns>Returns the created object.</returns>
        protected StatusbarControlPanelDescription AddStatusbarControlPanelDescription(string id)
        {
            var contPanel = desktopObjectPool.NewStatusbarControlPanelDescription();
            contPanel.Name = id;

            // add to pool
            desktopObjectPool.StatusbarPanels.Add(contPanel);

            // stored in object table
            ObjectTable.Add(id, contPanel);

            return contPanel;
        }

        /// <summary>
        /// Creates a new StatusbarControlPanelDescription object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created statusbar panel description object.</param>
        /// <param name="controlDescription">User control description object.</param>
        /// <returns>Returns the created object.</returns>
        protected StatusbarControlPanelDescription AddStatusbarControlPanelDescription(string id,
                                                                                       HostedControlDescription
                                                                                           controlDescription)
        {
            var contPanel = desktopObjectPool.NewStatusbarControlPanelDescription();
            contPanel.Name = id;
            contPanel.HostedControl.SetByObject(controlDescription);

            // add to pool
            desktopObjectPool.StatusbarPanels.Add(contPanel);

            // stored in object table
            ObjectTable.Add(id, contPanel);

            return contPanel;
        }

        /// <summary>
        /// Creates a new StatusbarImagePanelDescription object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created statusbar panel description object.</param>
        /// <returns>Returns the created object.</returns>
        protected StatusbarImagePanelDescription AddStatusbarImagePanelDescription(string id)
        {
            var imagePanel = desktopObjectPool.NewStatusbarImagePanelDescription();
            imagePanel.Name = id;

            // add to pool
            desktopObjectPool.StatusbarPanels.Add(imagePanel);

            // stored in object table
            ObjectTable.Add(id, imagePanel);

            return imagePanel;
        }

        /// <summary>
        /// Creates a new StatusbarImagePanelDescription object and stores it in the pool object hashtable.
        /// The text authority is determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created statusbar panel description object.</param>
        /// <param name="imageToken">Token for the image assembly resource description.</param>
        /// <returns>Returns the created object.</returns>
        protected StatusbarImagePanelDescription AddStatusbarImagePanelDescription(string id, string imageToken)
        {
            var imagePanel = desktopObjectPool.NewStatusbarImagePanelDescription();
            imagePanel.Name = id;
            SetImage(imagePanel.Image, imageToken);

            // add to pool
            desktopObjectPool.StatusbarPanels.Add(imagePanel);

            // stored in object table
            ObjectTable.Add(id, imagePanel);

            return imagePanel;
        }

        /// <summary>
        /// Creates a new StatusbarTextPanelDescription object and stores it in the pool object hashtable.
        /// Also a corresponding visible StatusbarPanel object is created and configured by the specified parameter.
        /// </summary>
        /// <param name="id">ID string to store the created statusbar panel description object.</param>
        /// <param name="text">If constant text option is false this is the token used for the assembly resource description, otherwise
        /// it contains the constant text to be set when the panel text is accessed.</param>
        /// <param name="constantText">True or false. Refer to the statement above.</param>
        /// <param name="borderStyle">Specifies the border style of the panel.</param>
        /// <param name="autoSize">Behaviour of the panel when containing a text which needs more space than available.</param>
        /// <param name="width">Width in pixel (dpi supported).</param>
        /// <returns>Returns the created and configured StatusbarPanel object.</returns>
        protected StatusbarPanel AddStatusbarTextPanel(string id, string text, bool constantText,
                                                       BorderStyle borderStyle,
                                                       StatusbarPanelAutoSize autoSize, int width)
        {
            // The description is stored under the panel ID with "Description" appended. For
            // example, "Speed" gives "SpeedDescription", so both IDs must be free in the table.
            string textDescID = id + "Description";
            StatusbarTextPanelDescription textPanel;
            if (constantText)
            {
                textPanel = AddStatusbarTextPanelDescription(textDescID);
                // With a constant text, no token is set, and the text is shown directly.
                textPanel.Text.ConstantText = text;
            }
            else
                textPanel = AddStatusbarTextPanelDescription(textDescID, text);

            // The visible panel is kept only in the object table. It is not added to any pool
            // collection here.
            var panel = desktopObjectPool.NewStatusbarPanel();
            panel.Name = id;
            panel.Description.SetByObject(textPanel);
            panel.BorderStyle = borderStyle;
            panel.AutoSize = autoSize;
            panel.Width = width;

            ObjectTable.Add(id, panel);

            return panel;
        }

        /// <summary>
        /// Creates a new StatusbarImagePanelDescription object and stores it in the pool object hashtable.
        /// Also a corresponding visible StatusbarPanel object is created and configured by the specified parameter.
        /// </summary>
        /// <param name="id">ID string to store the created statusbar panel description object.</param>
        /// <param name="imageToken">If constant image option is false this is the token used for the assembly resource description, otherwise
        /// it contains the constant image to be set when the panel image is accessed.</param>
        /// <param name="borderStyle">Specifies the border style of the panel.</param>
        /// <param name="autoSize">Behaviour of the panel when containing an image which needs more space than available.</param>
        /// <param name="width">Width in pixel (dpi supported).</param>
        /// <returns>Returns the created and configured StatusbarPanel object.</returns>
        protected StatusbarPanel AddStatusbarImagePanel(string id, string imageToken, BorderStyle borderStyle,
                                                        StatusbarPanelAutoSize autoSize, int width)
        {
            string imageDescID = id + "Description";
            // The description gets the image token without a fallback. A null token leaves it
            // without a key.
            StatusbarImagePanelDescription imagePanel = AddStatusbarImagePanelDescription(imageDescID, imageToken);

            var panel = desktopObjectPool.NewStatusbarPanel();
            panel.Name = id;
            panel.Description.SetByObject(imagePanel);
            panel.BorderStyle = borderStyle;
            panel.AutoSize = autoSize;
            panel.Width = width;

            ObjectTable.Add(id, panel);

            return panel;
        }

        /// <summary>
        /// Creates a new StatusbarImagePanelDescription object and stores it in the pool object hashtable.
        /// Also a corresponding visible StatusbarPanel object is created and configured by the specified parameter.
        /// </summary>
        /// <param name="id">ID string to store the created statusbar panel description object.</param>
        /// <param name="image">Specifies the constant image to be set when the panel image is accessed.</param>
        /// <param name="borderStyle">Specifies the border style of the panel.</param>
        /// <param name="autoSize">Behaviour of the panel when containing an image which needs more space than available.</param>
        /// <param name="width">Width in pixel (dpi supported).</param>
        /// <returns>Returns the created and configured StatusbarPanel object.</returns>
        protected StatusbarPanel AddStatusbarImagePanel(string id, Image image, BorderStyle borderStyle,
                                                        StatusbarPanelAutoSize autoSize, int width)
        {
            string imageDescID = id + "Description";
            StatusbarImagePanelDescription imagePanel = AddStatusbarImagePanelDescription(imageDescID);
            // The constant image is set on a description that has no token.
            imagePanel.Image.ConstantImage = image;

            var panel = desktopObjectPool.NewStatusbarPanel();
            panel.Name = id;
            panel.Description.SetByObject(imagePanel);
            panel.BorderStyle = borderStyle;
            panel.AutoSize = autoSize;
            panel.Width = width;

            ObjectTable.Add(id, panel);

            return panel;
        }

        /// <summary>
        /// Creates a new StatusbarControlPanelDescription object and stores it in the pool object hashtable.
        /// Also a corresponding visible StatusbarPanel object is created and configured by the specified parameter.
        /// </summary>
        /// <param name="id">ID string to store the created statusbar panel description object.</param>
        /// <param name="controlDescription">Specifies the control description of the statusbar item.</param>
        /// <param name="borderStyle">Specifies the border style of the panel.</param>
        /// <param name="autoSize">Behaviour of the panel when containing an image which needs more space than available.</param>
        /// <param name="width">Width in pixel (dpi supported).</param>
        /// <returns>Returns the created and configured StatusbarPanel object.</returns>
        protected StatusbarPanel AddStatusbarControlPanel(string id, HostedControlDescription controlDescription,
                                                          BorderStyle borderStyle,
                                                          StatusbarPanelAutoSize autoSize, int width)
        {
            string controlDescID = id + "Description";
            // The control description is linked by reference. A null value is passed on as it is.
            StatusbarControlPanelDescription cp = AddStatusbarControlPanelDescription(controlDescID, controlDescription);

            var panel = desktopObjectPool.NewStatusbarPanel();
            panel.Name = id;
            panel.Description.SetByObject(cp);
            panel.BorderStyle = borderStyle;
            panel.AutoSize = autoSize;
            panel.Width = width;

            ObjectTable.Add(id, panel);

            return panel;
        }

        /// <summary>
        /// Creates a new CommandAction object and stores it in the pool object hashtable.
        /// The text authorities are determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created command action object.</param>
        /// <returns>Returns the created object.</returns>
        protected CommandAction AddCommandAction(string id)
        {
            // With default tokens, the text, tooltip and description all use the ID, and the icon
            // uses the ID with "Icon" appended. For example, "Start" gives "Start" three times and
            // "StartIcon".
            return AddCommandAction(id, useDefaultTokens ? id : null, useDefaultTokens ? id : null,
                                    useDefaultTokens ? id : null, useDefaultTokens ? id + "Icon" : null, null);
        }

        /// <summary>
        /// Creates a new CommandAction object and stores it in the pool object hashtable.
        /// The text authorities are determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created command action object.</param>
        /// <param name="handler">Event handler for the Click event.</param>
        /// <returns>Returns the created object.</returns>
        protected CommandAction AddCommandAction(string id, EventHandler handler)
        {
            return AddCommandAction(id, useDefaultTokens ? id : null, useDefaultTokens ? id : null,
                                    useDefaultTokens ? id : null, useDefaultTokens ? id + "Icon" : null, handler);
        }

        /// <summary>
        /// Creates a new CommandAction object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created command action object.</param>
        /// <param name="textToken">Token for the text assembly resource description.</param>
        /// <param name="tooltipToken">Token for the tooltip text assembly resource description.</param>
        /// <param name="descToken">Token for the description text assembly resource.</param>
        /// <param name="iconToken">Token for the icon resource.</param>
        /// <param name="handler">Event handler for the Click event.</param>
        /// <returns>Returns the created object.</returns>
        protected CommandAction AddCommandAction(string id, string textToken, string tooltipToken,
                                                 string descToken, string iconToken, EventHandler handler)
        {
            var commandAction = desktopObjectPool.NewCommandAction();
            commandAction.Name = id;
            // Only the text falls back to the ID. Tooltip and description stay without a key when
            // no token is given.
            SetText(commandAction.Text, id, textToken, true);
            SetText(commandAction.ToolTipText, id, tooltipToken, false);
            SetText(commandAction.Description, id, descToken, false);
            SetIcon(commandAction.Icon, iconToken);
            // An action joins the primary category only if PrepareDesktopObjectPool created one
            // before this call.
            var objCategory = ObjectTable["Category"] as ActionCategory;
            if (objCategory != null)
                commandAction.ActionCategory.SetByObject(objCategory);
            // The handler is attached before the action is registered. A null handler is skipped.
            if (handler != null)
                commandAction.Click += handler;

            // add to pool
            desktopObjectPool.Actions.Add(commandAction);

            // stored in object table
            ObjectTable.Add(id, commandAction);

            return commandAction;
        }

        /// <summary>
        /// Creates a new ToggleStateAction object and stores it in the pool object hashtable.
        /// The text authorities are determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created toggle state action object.</param>
        /// <returns>Returns the created object.</returns>
        protected ToggleStateAction AddToggleStateAction(string id)
        {
            return AddToggleStateAction(id, useDefaultTokens ? id : null, useDefaultTokens ? id : null,
                                        useDefaultTokens ? id : null, useDefaultTokens ? id + "Icon" : null, null);
        }

        /// <summary>
        /// Creates a new ToggleStateAction object and stores it in the pool object hashtable.
        /// The text authorities are determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created toggle state action object.</param>
        /// <param name="handler">Event handler for the StateChanged event.</param>
        /// <returns>Returns the created object.</returns>
        protected ToggleStateAction AddToggleStateAction(string id, EventHandler handler)
        {
            return AddToggleStateAction(id, useDefaultTokens ? id : null, useDefaultTokens ? id : null,
                                        useDefaultTokens ? id : null, useDefaultTokens ? id + "Icon" : null, handler);
        }

        /// <summary>
        /// Creates a new ToggleStateAction object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created toggle state action object.</param>
        /// <param name="textToken">Token for the text assembly resource description.</param>
        /// <param name="tooltipToken">Token for the tooltip text assembly resource description.</param>
        /// <param name="descToken">Token for the description text assembly resource.</param>
        /// <param name="iconToken">Token for the icon resource.</param>
        /// <param name="handler">Event handler for the StateChanged event.</param>
        /// <returns>Returns the created object.</returns>
        protected ToggleStateAction AddToggleStateAction(string id, string textToken, string tooltipToken,
                                                         string descToken, string iconToken, EventHandler handler)
        {
            var toggleStateAction = desktopObjectPool.NewToggleStateAction();
            toggleStateAction.Name = id;
            SetText(toggleStateAction.Text, id, textToken, true);
            SetText(toggleStateAction.ToolTipText, id, tooltipToken, false);
            SetText(toggleStateAction.Description, id, descToken, false);
            SetIcon(toggleStateAction.Icon, iconToken);
            // The handler goes to StateChanged, not Click. It is attached before registration.
            if (handler != null)
                toggleStateAction.StateChanged += handler;
            var objCategory = ObjectTable["Category"] as ActionCategory;
            if (objCategory != null)
                toggleStateAction.ActionCategory.SetByObject(objCategory);

            // add to pool
            desktopObjectPool.Actions.Add(toggleStateAction);

            // stored in object table
            ObjectTable.Add(id, toggleStateAction);

            return toggleStateAction;
        }

        /// <summary>
        /// Creates a new EnterTextAction object and stores it in the pool object hashtable.
        /// The text authorities are determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created enter text action object.</param>
        /// <returns>Returns the created object.</returns>
        protected EnterTextAction AddEnterTextAction(string id)
        {
            return AddEnterTextAction(id, useDefaultTokens ? id : null, useDefaultTokens ? id : null,
                                      useDefaultTokens ? id : null, useDefaultTokens ? id + "Icon" : null, null);
        }

        /// <summary>
        /// Creates a new EnterTextAction object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created enter text action object.</param>
        /// <param name="handler">Event handler for the ValueChanged event.</param>
        /// <returns>Returns the created object.</returns>
        protected EnterTextAction AddEnterTextAction(string id, EventHandler handler)
        {
            return AddEnterTextAction(id, useDefaultTokens ? id : null, useDefaultTokens ? id : null,
                                      useDefaultTokens ? id : null, useDefaultTokens ? id + "Icon" : null, handler);
        }

        /// <summary>
        /// Creates a new EnterTextAction object and stores it in the pool object hashtable.
        /// The text authorities are determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created enter text action object.</param>
        /// <param name="textToken">Token for the text assembly resource description.</param>
        /// <param name="tooltipToken">Token for the tooltip text assembly resource description.</param>
        /// <param name="descToken">Token for the description text assembly resource.</param>
        /// <param name="iconToken">Token for the icon resource.</param>
        /// <param name="handler">Event handler for the ValueChanged event.</param>
        /// <returns>Returns the created object.</returns>
        protected EnterTextAction AddEnterTextAction(string id, string textToken, string tooltipToken,
                                                     string descToken, string iconToken, EventHandler handler)
        {
            var enterTextAction = desktopObjectPool.NewEnterTextAction();
            enterTextAction.Name = id;
            SetText(enterTextAction.Text, id, textToken, true);
            SetText(enterTextAction.ToolTipText, id, tooltipToken, false);
            SetText(enterTextAction.Description, id, descToken, false);
            SetIcon(enterTextAction.Icon, iconToken);
            var objCategory = ObjectTable["Category"] as ActionCategory;
            if (objCategory != null)
                enterTextAction.ActionCategory.SetByObject(objCategory);
            // The handler goes to ValueChanged. A null handler is skipped.
            if (handler != null)
                enterTextAction.ValueChanged += handler;

            // add to pool
            desktopObjectPool.Actions.Add(enterTextAction);

            // stored in object table
            ObjectTable.Add(id, enterTextAction);

            return enterTextAction;
        }

        /// <summary>
        /// Creates a new SelectFromListAction object and stores it in the pool object hashtable.
        /// The text authorities are determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created select from list action object.</param>
        /// <returns>Returns the created object.</returns>
        protected SelectFromListAction AddSelectFromListAction(string id)
        {
            return AddSelectFromListAction(id, useDefaultTokens ? id : null, useDefaultTokens ? id : null,
                                           useDefaultTokens ? id : null, useDefaultTokens ? id + "Icon" : null, null);
        }

        /// <summary>
        /// Creates a new SelectFromListAction object and stores it in the pool object hashtable.
        /// The text authorities are determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created select from list action object.</param>
        /// <param name="handler">Event handler for the ValueChanged event.</param>
        /// <returns>Returns the created object.</returns>
        protected SelectFromListAction AddSelectFromListAction(string id, EventHandler handler)
        {
            return AddSelectFromListAction(id, useDefaultTokens ? id : null, useDefaultTokens ? id : null,
                                           useDefaultTokens ? id : null, useDefaultTokens ? id + "Icon" : null, handler);
        }

        /// <summary>
        /// Creates a new SelectFromListAction object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created select from list action object.</param>
        /// <param name="textToken">Token for the text assembly resource description.</param>
        /// <param name="tooltipToken">Token for the tooltip text assembly resource description.</param>
        /// <param name="descToken">Token for the description text assembly resource.</param>
        /// <param name="iconToken">Token for the icon resource.</param>
        /// <param name="handler">Event handler for the ValueChanged event.</param>
        /// <returns>Returns the created object.</returns>
        protected SelectFromListAction AddSelectFromListAction(string id, string textToken, string tooltipToken,
                                                               string descToken, string iconToken, EventHandler handler)
        {
            var selectFromListAction = desktopObjectPool.NewSelectFromListAction();
            selectFromListAction.Name = id;
            SetText(selectFromListAction.Text, id, textToken, true);
            SetText(selectFromListAction.ToolTipText, id, tooltipToken, false);
            SetText(selectFromListAction.Description, id, descToken, false);
            SetIcon(selectFromListAction.Icon, iconToken);
            var objCategory = ObjectTable["Category"] as ActionCategory;
            if (objCategory != null)
                selectFromListAction.ActionCategory.SetByObject(objCategory);
            // The handler goes to ValueChanged. A null handler is skipped.
            if (handler != null)
                selectFromListAction.ValueChanged += handler;

            // add to pool
            desktopObjectPool.Actions.Add(selectFromListAction);

            // stored in object table
            ObjectTable.Add(id, selectFromListAction);

            return selectFromListAction;
        }

        /// <summary>
        /// Creates a new DynamicSubListAction object and stores it in the pool object hashtable.
        /// The text authorities are determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created dynamic sub list action object.</param>
        /// <returns>Returns the created object.</returns>
        protected DynamicSubListAction AddDynamicSubListAction(string id)
        {
            return AddDynamicSubListAction(id, useDefaultTokens ? id : null, useDefaultTokens ? id : null,
                                           useDefaultTokens ? id : null, useDefaultTokens ? id + "Icon" : null);
        }

        /// <summary>
        /// Creates a new DynamicSubListAction object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created dynamic sub list action object.</param>
        /// <param name="textToken">Token for the text assembly resource description.</param>
        /// <param name="tooltipToken">Token for the tooltip text assembly resource description.</param>
        /// <param name="descToken">Token for the description text assembly resource.</param>
        /// <param name="iconToken">Token for the icon resource.</param>
        /// <returns>Returns the created object.</returns>
        protected DynamicSubListAction AddDynamicSubListAction(string id, string textToken, string tooltipToken,
                                                               string descToken, string iconToken)
        {
            var dynamicSubListAction = desktopObjectPool.NewDynamicSubListAction();
            dynamicSubListAction.Name = id;
            SetText(dynamicSubListAction.Text, id, textToken, true);
            SetText(dynamicSubListAction.ToolTipText, id, tooltipToken, false);
            SetText(dynamicSubListAction.Description, id, descToken, false);
            SetIcon(dynamicSubListAction.Icon, iconToken);
            // This action type takes no handler, so only the category is linked.
            var objCategory = ObjectTable["Category"] as ActionCategory;
            if (objCategory != null)
                dynamicSubListAction.ActionCategory.SetByObject(objCategory);

            // add to pool
            desktopObjectPool.Actions.Add(dynamicSubListAction);

            // stored in object table
            ObjectTable.Add(id, dynamicSubListAction);

            return dynamicSubListAction;
        }

        /// <summary>
        /// Creates a new HostControlAction object and stores it in the pool object hashtable.
        /// The text authorities are determined by the assigned assembly resource descriptions.
        /// </summary>
        /// <param name="id">ID string to store the created host control action object.</param>
        /// <returns>Returns the created object.</returns>
        protected HostControlAction AddHostControlAction(string id)
        {
            return AddHostControlAction(id, useDefaultTokens ? id : null, useDefaultTokens ? id : null,
                                        useDefaultTokens ? id : null, useDefaultTokens ? id + "Icon" : null);
        }

        /// <summary>
        /// Creates a new HostControlAction object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created host control action object.</param>
        /// <param name="textToken">Token for the text assembly resource description.</param>
        /// <param name="tooltipToken">Token for the tooltip text assembly resource description.</param>
        /// <param name="descToken">Token for the description text assembly resource.</param>
        /// <param name="iconToken">Token for the icon resource.</param>
        /// <returns>Returns the created object.</returns>
        protected HostControlAction AddHostControlAction(string id, string textToken, string tooltipToken,
                                                         string descToken, string iconToken)
        {
            var hostControlAction = desktopObjectPool.NewHostControlAction();
            hostControlAction.Name = id;
            SetText(hostControlAction.Text, id, textToken, true);
            SetText(hostControlAction.ToolTipText, id, tooltipToken, false);
            SetText(hostControlAction.Description, id, descToken, false);
            SetIcon(hostControlAction.Icon, iconToken);
            // This action type takes no handler, so only the category is linked.
            var objCategory = ObjectTable["Category"] as ActionCategory;
            if (objCategory != null)
                hostControlAction.ActionCategory.SetByObject(objCategory);

            // add to pool
            desktopObjectPool.Actions.Add(hostControlAction);

            // stored in object table
            ObjectTable.Add(id, hostControlAction);

            return hostControlAction;
        }

        /// <summary>
        /// Creates a new ActionViewItem object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created action view item object.</param>
        /// <param name="referencedAction">Referenced action.</param>
        /// <returns>Returns the created object.</returns>
        protected ActionViewItem AddActionViewItem(string id, Action referencedAction)
        {
            var actionViewItem = desktopObjectPool.NewActionViewItem();
            actionViewItem.Name = id;
            // The action is referenced directly and does not need to be in the object table. The
            // view item itself is not placed anywhere.
            actionViewItem.ActionReference.SetByObject(referencedAction);

            ObjectTable.Add(id, actionViewItem);

            return actionViewItem;
        }

        /// <summary>
        /// Creates a new ActionViewItem object and stores it in the pool object hashtable.
        /// If a valid containerID is specified the item is added automatically to this container.
        /// </summary>
        /// <param name="id">ID string to store the created action view item object.</param>
        /// <param name="referencedAction">Referenced action.</param>
        /// <param name="containerID">ID string of the container the action item is added to.</param>
        /// <returns>Returns the created object.</returns>
        protected ActionViewItem AddActionViewItem(string id, Action referencedAction, string containerID)
        {
            var actionViewItem = desktopObjectPool.NewActionViewItem();
            actionViewItem.Name = id;
            actionViewItem.ActionReference.SetByObject(referencedAction);

            // The item is stored before placing, so AddItemToContainer finds it and uses it as it
            // is, without wrapping it.
            ObjectTable.Add(id, actionViewItem);

            if (!string.IsNullOrEmpty(containerID))
                AddItemToContainer(id, containerID);

            return actionViewItem;
        }

        /// <summary>
        /// Creates a new ActionViewItem object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created action view item object.</param>
        /// <param name="guid">Unique GUID string of the referenced action.</param>
        /// <returns>Returns the created object.</returns>
        protected ActionViewItem AddActionViewItemByGUID(string id, string guid)
        {
            var actionViewItem = desktopObjectPool.NewActionViewItem();
            actionViewItem.Name = id;
            // The action is linked by GUID, so it may live in another pool.
            actionViewItem.ActionReference.SetByGUID(guid);

            ObjectTable.Add(id, actionViewItem);

            return actionViewItem;
        }

        /// <summary>
        /// Creates a new ActionViewItem object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created action view item object.</param>
        /// <param name="actionId">Reference to the action by the unique ID.</param>
        /// <returns>Returns the created object.</returns>
        protected ActionViewItem AddActionViewItemByName(string id, string actionId)
        {
            var actionViewItem = desktopObjectPool.NewActionViewItem();
            actionViewItem.Name = id;

            // If the action ID is unknown or not an action, the view item is still created and
            // stored, but without a reference.
            var action = ObjectTable[actionId] as Action;
            if (action != null)
                actionViewItem.ActionReference.SetByObject(action);

            ObjectTable.Add(id, actionViewItem);

            return actionViewItem;
        }

        /// <summary>
        /// Creates a new ContextMenu object and stores it in the pool object hashtable.
        /// </summary>
        /// <param name="id">ID string to store the created context menu object.</param>
        /// <returns>Returns the created object.</returns>
        protected ContextMenu AddContextMenu(string id)
        {
            var contextMenu = desktopObjectPool.NewContextMenu();
            contextMenu.Name = id;

            // Context menus are registered with the pool so that they can take items as
            // containers.
            desktopObjectPool.ContextMenus.Add(contextMenu);

            ObjectTable.Add(id, contextMenu);

            return contextMenu;
        }

        /// <summary>
        /// Creates a new menu description entry.
        /// </summary>
        /// <param name="id">ID string to store the added action group object.</param>
        /// <returns>Returns the created object.</returns>
        protected ActionGroup AddMenuDesc(string id)
        {
            // A menu description is an ActionGroup under another name.
            return AddActionGroup(id);
        }

        /// <summary>
        /// Creates a new sublist for an existing menu description group.
        /// Writes the references for you to the AddItemToContainer function.
        /// 
        /// <seealso cref="AddItemToContainer"/>
        /// </summary>
        /// <param name="subListId">ID of the sublist item.</param>
        /// <param name="sublistTextToken">Token for the sublist item string.</param>
        /// <param name="parentId">ID of the parent container (ActionSubListItem or ActionGroup).</param>
        /// <param name="itemIds">(optional) Collection of the ActionViewItem IDs to skip calling the AddItemToContainer manually for them.</param>
        /// <returns>Returns the sublist if everything was created.</returns>
        protected ActionSubListItem AddSubMenu(string subListId, string sublistTextToken, string parentId, List<string> itemIds)
        {
            // The parent must already exist and be a container or a sublist. Otherwise nothing is
            // created and null is returned, so the sublist ID stays free.
            object parentObj = ObjectTable[parentId];
            if (parentObj == null)
                return null;

            if (!parentObj.GetType().IsSubclassOf(typeof(ActionContainer)) &&
                !parentObj.GetType().IsSubclassOf(typeof(ActionSubListItem)))
                return null;

            // The sublist is created with no container ID. It is attached to its parent only after
            // its children are added below.
            ActionSubListItem subListItem = AddActionSubListItem(subListId, sublistTextToken, null);

            // Each listed ID must already be in the object table. Unknown IDs are skipped without
            // notice by AddItemToContainer.
            if (itemIds != null)
                foreach (string itemID in itemIds)
                {
                    AddItemToContainer(itemID, subListId);
                }

            // The sublist is attached to its parent last, so it already holds all its children
            // when it is placed.
            AddItemToContainer(subListId, parentId);
            return subListItem;
        }

        /// <summary>
        /// Creates a new slot enabled MenuDesc.
        /// </summary>
        /// <param name="groupId">ID of the group</param>
        /// <param name="slotGUID">GUID string of the desktop object pool the slot object belongs to.</param>
        /// <param name="itemIds">(optional) Collection of the ActionViewItem IDs to skip calling the AddItemToContainer manually for them.</param>
        /// <returns>Returns the ActionGroup object if everything was created.</returns>
        protected ActionGroup AddMenuSlotEntries(string groupId, string slotGUID, List<string> itemIds)
        {
            ActionGroup actionGroup = AddActionGroup(groupId);
            // The slot reference is set by GUID only. The pool with that GUID does not need to
            // exist yet.
            actionGroup.ActionGroupSlotItemReference.SetByGUID(slotGUID);

            // Listed items are appended in list order. Unknown IDs are skipped.
            if (itemIds != null)
                foreach (string itemID in itemIds)
                    AddItemToContainer(itemID, groupId);

            return actionGroup;
        }

        /// <summary>
        /// Removes an item from its corresponding collection.
        /// </summary>
        /// <param name="id">ID of the object to be removed.</param>
        protected void RemoveObject(string id)
        {
            // An unknown ID, or a non-DesktopObject entry, returns at once, so the object table
            // also keeps any non-DesktopObject entry under that ID.
            var obj = ObjectTable[id] as Callalor.DDP.DesktopObjects.DesktopObject;
            if (obj == null)
                return;

            // remove from collection(s)
            if (obj.GetType().IsSubclassOf(typeof(Action)))
                desktopObjectPool.Actions.Remove(id);
            else if (obj.GetType().IsSubclassOf(typeof(ActionGroup)))
                desktopObjectPool.ActionGroups.Remove(id);
            else if (obj.GetType().IsSubclassOf(typeof(ActionCategory)))
                desktopObjectPool.ActionCategories.Remove(id);
            else if (obj.GetType().IsSubclassOf(typeof(ContextMenu)))
                desktopObjectPool.ContextMenus.Remove(id);
            else if (obj.GetType().IsSubclassOf(typeof(Context)))
                desktopObjectPool.Contexts.Remove(id);
            else if (obj.GetType().IsSubclassOf(typeof(DocumentWindow)))
                desktopObjectPool.DocumentWindows.Remove(id);
            else if (obj.GetType().IsSubclassOf(typeof(HostedControlDescription)))
                desktopObjectPool.HostedControlDescriptions.Remove(id);
            else if (obj.GetType().IsSubclassOf(typeof(Menubar)))
                desktopObjectPool.Menubars.Remove(id);
            else if (obj.GetType().IsSubclassOf(typeof(ModalForm)))
                desktopObjectPool.ModalFormCollection.Remove(id);
            else if (obj.GetType().IsSubclassOf(typeof(StatusbarPanelDescription)))
                desktopObjectPool.StatusbarPanels.Remove(id);
            else if (obj.GetType().IsSubclassOf(typeof(Statusbar)))
                desktopObjectPool.Statusbars.Remove(id);
            else if (obj.GetType().IsSubclassOf(typeof(Toolbar)))
                desktopObjectPool.Toolbars.Remove(id);
            else if (obj.GetType().IsSubclassOf(typeof(ToolWindow)))
                desktopObjectPool.ToolWindows.Remove(id);
            else if (obj.GetType().IsSubclassOf(typeof(UserFriendlyName)))
                desktopObjectPool.UserFriendlyNames.Remove(id);

            // remove from hash table (ObjectTable)
            ObjectTable.Remove(id);
        }

        /// <summary>
        /// Adds an item to its corresponding collection if not already available.
        /// </summary>
        /// <param name="desktopObject">DesktopObject instance of the object to be added.</param>
        protected void AddObject(DesktopObject desktopObject)
        {
            // The object's Name serves as its table key, so it must be set before this call.
            string id = desktopObject.Name;

            // Hashtable.Add throws ArgumentException if the name is already a key, or if it is
            // null. The pool collections below are then left untouched.
            ObjectTable.Add(id, desktopObject);

            // Types are tested in this order, and the first match wins. An object that fits none
            // of the types goes only into the object table.
            if (desktopObject.GetType().IsSubclassOf(typeof(Action)))
            {
                // The object is added to the pool only if the pool does not already hold this
                // exact instance under the same name. Passing an object that the pool already
                // holds therefore does not add it twice.
                if (desktopObjectPool.Actions[id] != desktopObject)
                    desktopObjectPool.Actions.Add(desktopObject as Action);
            }
            else if (desktopObject.GetType().IsSubclassOf(typeof(ActionGroup)))
            {
                if (desktopObjectPool.ActionGroups[id] != desktopObject)
                    desktopObjectPool.ActionGroups.Add(desktopObject as ActionGroup);
            }
            else if (desktopObject.GetType().IsSubclassOf(typeof(ActionCategory)))
            {
                if (desktopObjectPool.ActionCategories[id] != desktopObject)
                    desktopObjectPool.ActionCategories.Add(desktopObject as ActionCategory);
            }
            else if (desktopObject.GetType().IsSubclassOf(typeof(ContextMenu)))
            {
                if (desktopObjectPool.ContextMenus[id] != desktopObject)
                    desktopObjectPool.ContextMenus.Add(desktopObject as ContextMenu);
            }
            else if (desktopObject.GetType().IsSubclassOf(typeof(Context)))
            {
                if (desktopObjectPool.Contexts[id] != desktopObject)
                    desktopObjectPool.Contexts.Add(desktopObject as Context);
            }
            else if (desktopObject.GetType().IsSubclassOf(typeof(DocumentWindow)))
            {
                if (desktopObjectPool.DocumentWindows[id] != desktopObject)
                    desktopObjectPool.DocumentWindows.Add(desktopObject as DocumentWindow);
            }
            else if (desktopObject.GetType().IsSubclassOf(typeof(HostedControlDescription)))
            {
                if (desktopObjectPool.HostedControlDescriptions[id] != desktopObject)
                    desktopObjectPool.HostedControlDescriptions.Add(desktopObject as HostedControlDescription);
            }
            else if (desktopObject.GetType().IsSubclassOf(typeof(Menubar)))
            {
                if (desktopObjectPool.Menubars[id] != desktopObject)
                    desktopObjectPool.Menubars.Add(desktopObject as Menubar);
            }
            else if (desktopObject.GetType().IsSubclassOf(typeof(ModalForm)))
            {
                if (desktopObjectPool.ModalFormCollection[id] != desktopObject)
                    desktopObjectPool.ModalFormCollection.Add(desktopObject as ModalForm);
            }
            else if (desktopObject.GetType().IsSubclassOf(typeof(StatusbarPanelDescription)))
            {
                if (desktopObjectPool.StatusbarPanels[id] != desktopObject)
                    desktopObjectPool.StatusbarPanels.Add(desktopObject as StatusbarPanelDescription);
            }
            else if (desktopObject.GetType().IsSubclassOf(typeof(Statusbar)))
            {
                if (desktopObjectPool.Statusbars[id] != desktopObject)
                    desktopObjectPool.Statusbars.Add(desktopObject as Statusbar);
            }
            else if (desktopObject.GetType().IsSubclassOf(typeof(Toolbar)))
            {
                if (desktopObjectPool.Toolbars[id] != desktopObject)
                    desktopObjectPool.Toolbars.Add(desktopObject as Toolbar);
            }
            else if (desktopObject.GetType().IsSubclassOf(typeof(ToolWindow)))
            {
                if (desktopObjectPool.ToolWindows[id] != desktopObject)
                    desktopObjectPool.ToolWindows.Add(desktopObject as ToolWindow);
            }
            else if (desktopObject.GetType().IsSubclassOf(typeof(UserFriendlyName)))
            {
                if (desktopObjectPool.UserFriendlyNames[id] != desktopObject)
                    desktopObjectPool.UserFriendlyNames.Add(desktopObject as UserFriendlyName);
            }
        }

        /// <summary>
        /// Gets a desktop object out of the hashtable by its unique ID.
        /// This is useful when using the version N methods of the Add* functions where the items shall
        /// be added automatically to a specified collection. This way it is possible to create new items
        /// by using the designer method prior to the old ones (i.e.: to move one entry to the top of its container
        /// by renaming the old one and adding a new entry with its old name.
        /// </summary>
        /// <param name="id">Object to obtain by its unique ID.</param>
        /// <returns>Returns the DesktopObject or null if not found.</returns>
        protected DesktopObject GetObject(string id)
        {
            // A missing ID gives null. The cast throws InvalidCastException if the entry is not a
            // DesktopObject.
            return (DesktopObject)ObjectTable[id];
        }
    }
}
