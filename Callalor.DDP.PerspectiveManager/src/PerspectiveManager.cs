/*
 * Keeps registered perspectives in a dictionary keyed by GUID and switches between them.
 * Registering and unregistering call the perspective's Before hook, which may cancel, then update
 * the dictionary, raise the manager's events and call the After hook. Failures are wrapped in
 * RegisterException or UnRegisterException. ActivatePerspective coordinates the layout managers,
 * the application manager and the frame manager. It saves the old layout, deactivates the old
 * perspective and unloads its flagged applications, activates the new one and loads its
 * applications. It then restores or initializes the layout, raises the changed event and records
 * the last active perspective.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Callalor.DDP.ApplicationBaseClasses;
using Callalor.DDP.DesktopServices.DesktopPerspectiveManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Misc;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.DesktopPerspectiveManager.Exceptions;
// The perspective manager's own exceptions, not the foundation objects' ones of the same names.
using RegisterException = Callalor.DDP.DesktopServices.DesktopPerspectiveManager.Exceptions.RegisterException;
using UnRegisterException = Callalor.DDP.DesktopServices.DesktopPerspectiveManager.Exceptions.UnRegisterException;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;
using Callalor.DDP.InternalServices.LayoutManager;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.References;

namespace Callalor.DDP.PerspectiveManager
{
    /// <summary>
    /// Contains all registered perspectives.
    /// </summary>
    /// <remarks>
    /// Registered perspectives are stored in the <see cref="_perspectives" /> field.
    /// You can get and set the default perspective by use of the <see cref="DefaultPerspective" />
    /// property.
    /// </remarks>
    internal class PerspectiveManager : IPerspectiveManager
    {
        #region Members

        /// <summary>
        /// Field initializers query the service manager during construction, so the application and
        /// layout manager services must be registered before a PerspectiveManager is created.
        /// </summary>
        private readonly IDesktopApplicationManager _desktopApplicationManager =
            ServiceManager.GetInstance().QueryService(DesktopApplicationManagerService.GUID) as IDesktopApplicationManager;

        private readonly IDesktopLayoutManager _desktopLayoutManager =
            ServiceManager.GetInstance().QueryService(DesktopLayoutManagerService.GUID) as IDesktopLayoutManager;
        private readonly IInternalLayoutManager _internalLayoutManager;

        private readonly PersistenceHelper _persistenceHelper;
        private readonly ActionCategory _actionCategory;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates the perspective manager.
        /// </summary>
        internal PerspectiveManager(PersistenceHelper persistenceHelper, ActionCategory actionCategory)
        {
            // Stays null when the layout manager does not implement the internal interface; every
            // use below is guarded.
            _internalLayoutManager = _desktopLayoutManager as IInternalLayoutManager;
            // Both values are stored as given and kept for the manager's lifetime.
            _persistenceHelper = persistenceHelper;
            _actionCategory = actionCategory;
            // Field initializers and the cast above run first, so this call reaches the internal
            // layout manager. The field already holds the default ID, so the call's effect is that
            // notification.
            SetActivePerspectiveGuid(PerspectivesConstants.DefaultPerspectiveID);
        }

        #endregion

        #region Internal interface methods

        internal PersistenceHelper PersistenceHelper
        {
            get { return _persistenceHelper; }
        }

        #endregion
        
        #region Public and external interface methods

        #region IPerspectiveManager Members

        #region IPerspectiveManagerRegister Members

        /// <summary>
        /// Registers a perspective in the perspective manager.
        /// </summary>
        /// <param name="perspective">The perspective which will be
        /// registered in the perspective manager.</param>
        void IPerspectiveManager.RegisterPerspective(IPerspective perspective)
        {
            try
            {
                if (perspective == null)
                {
                    throw new RegisterException(
                        ResourceBundle.Exceptions.ResourceManager.GetString(
                        ResourceBundle.Exceptions.PerspectiveIsNull));
                }

                // A duplicate GUID throws here, and the catch below wraps it again. Callers
                // therefore see a RegisterException whose inner exception carries the localized
                // message.
                if (!_perspectives.ContainsKey(perspective.GUID))
                {
                    CancelEventArgs args = new CancelEventArgs(
                        false);

                    // The perspective can veto its own registration. A cancel returns silently,
                    // with nothing stored and no event raised.
                    perspective.BeforePerspectiveRegistered(
                        args);

                    if (args.Cancel)
                    {
                        return;
                    }

                    // Stored before the event is raised, so handlers such as
                    // PerspectiveApplication's can query the perspective.
                    _perspectives.Add(
                        perspective.GUID,
                        perspective);

                    if (perspective.Action != null)
                    {
                        perspective.Action.ActionCategory.SetByObject(_actionCategory);
                    }

                    OnPerspectiveRegistered(perspective.GUID);

                    perspective.AfterPerspectiveRegistered();
                }
                else
                {
                    throw new RegisterException(
                        ResourceBundle.Exceptions.ResourceManager.GetString(
                        ResourceBundle.Exceptions.PerspectiveAlreadyRegistered));
                }
            }
            catch (Exception ex)
            {
                // Every failure reaches the caller as RegisterException, including ones from hooks
                // and event handlers. A perspective that was already added stays registered if a
                // later step throws.
                throw new RegisterException(ex);
            }
        }

        /// <summary>
        /// Fired when a perspective has been registered.
        /// </summary>
        public event PerspectiveEventHandler PerspectiveRegistered;

        #endregion

        #region IPerspectiveManagerUnRegister Members

        /// <summary>
        /// Removes a registered perspective from the perspective manager.
        /// </summary>
        /// <param name="guid">The perspecitve's unique id ot unregister.</param>
        public void UnregisterPerspective(string guid)
        {
            try
            {
                IPerspective perspective;
                // A null guid makes Dictionary.TryGetValue throw ArgumentNullException, which ends
                // up wrapped in UnRegisterException. An unknown guid leaves perspective null and
                // takes the else branch.
                _perspectives.TryGetValue(guid, out perspective);

                if (perspective != null)
                {
                    CancelEventArgs args = new CancelEventArgs(
                        false);

                    perspective.BeforePerspectiveUnregistered(args);

                    if (args.Cancel)
                    {
                        return;
                    }

                    // Unregistering is raised while the perspective is still in the dictionary,
                    // and Unregistered only after removal. Handlers can rely on that order.
                    OnPerspectiveUnRegistering(perspective.GUID);

                    _perspectives.Remove(perspective.GUID);

                    OnPerspectiveUnRegistered(guid);

                    perspective.AfterPerspectiveUnregistered();
                }
                else
                {
                    throw new UnRegisterException(
                        ResourceBundle.Exceptions.ResourceManager.GetString(
                        ResourceBundle.Exceptions.PerspectiveNotRegistered));
                }
            }
            catch (Exception ex)
            {
                throw new UnRegisterException(ex);
            }
        }

        /// <summary>
        /// Is fired when a perspective is about to be unregistered.
        /// </summary>
        public event PerspectiveEventHandler PerspectiveUnRegistering;

        /// <summary>
        /// Is fired when a perspective has been unregistered.
        /// </summary>
        public event PerspectiveEventHandler PerspectiveUnRegistered;
        #endregion

        #region IPerspectiveManagerQuery Members

        /// <summary>
        /// Get the registered perspective with the given guid. 
        /// </summary>
        /// <param name="guid">The identifier of a perspective.</param>
        /// <returns>The registered perspective.</returns>
        public IPerspective QueryPerspective(string guid)
        {
            IPerspective perspective;
            // Returns null for an unknown guid. A null guid throws ArgumentNullException, which
            // this method does not catch.
            _perspectives.TryGetValue(guid, out perspective);

            return perspective;
        }

        #endregion

        #region IPerspectiveManagerGetters Members

        /// <summary>
        /// Gets an array of all registered perspectives.
        /// </summary>
        public IPerspective[] Perspectives
        {
            get
            {
                // Returns a copy, so callers may iterate while registrations change. The order
                // follows the dictionary's enumeration, which is unspecified.
                IPerspective[] perspectives = new IPerspective[_perspectives.Count];
                _perspectives.Values.CopyTo(
                    perspectives,
                    0);

                return perspectives;
            }
        }
        #endregion

        #region ILayoutManager Members

        public void SaveCurrentLayout()
        {
            // Saves under the normalized active guid. Nothing is saved when no active id is set.
            if (!String.IsNullOrEmpty(_activePerspective))
            {
                SavePerspectiveLayout(_activePerspective);
            }
        }

        /// <summary>
        /// Drops the stored last layout of every registered perspective. If the active perspective
        /// is registered, it then restores the shared default layout that ActivatePerspective saves
        /// when a perspective initializes its default layout.
        /// </summary>
        public void ResetToDefault()
        {
            IPerspective activePerspective = null;

            foreach (IPerspective perspective in Perspectives)
            {
                if (perspective.GUID == _activePerspective)
                {
                    activePerspective = perspective;
                }
                ResetPerspectiveLayout(perspective);
            }

            if (activePerspective != null)
            {
                _desktopLayoutManager.RestoreLayout(
                        PerspectivesConstants.PerspectiveDefaultLayoutID);
            }
        }

        #endregion

        #region IPerspectiveProperties Members

        /// <summary>
        /// Gets the current perspective.
        /// </summary>
        public string ActivePerspective
        {
            get { return _activePerspective; }
        }

        #endregion

        #region IPerspectiveSetter Members

        /// <summary>
        /// Activates an already registered perspective.
        /// </summary>
        /// <param name="guid">The identifier of a perspective.</param>
        public void ActivatePerspective(string guid)
        {
            // Declared outside the try so the finally block can hide the facade window after any
            // failure. The previous guid is kept so a cancelled activation can revert.
            IDesktopFrameManager frameManager = null;
            string previousPerspectiveGUID = _activePerspective;
            try
            {
                // Computed before any state changes. ActivatePerspectiveStarting is paired with
                // ActivatePerspectiveFinished in the finally block, which also runs on every early
                // return below.
                bool isLayoutAvailable = IsPerspectiveLayoutAvailable(guid);

                if (_internalLayoutManager != null)
                {
                    _internalLayoutManager.ActivatePerspectiveStarting(guid, isLayoutAvailable);
                }

                IPerspective newPerspective;
                _perspectives.TryGetValue(guid, out newPerspective);

                if (newPerspective == null)
                {
                    throw new ActivationException(
                        ResourceBundle.Exceptions.ResourceManager.GetString(
                        ResourceBundle.Exceptions.PerspectiveUnknown));
                }

                // Re-activating the current perspective does nothing beyond the Starting/Finished
                // pair.
                if (guid == _activePerspective)
                {
                    return;
                }

                // The old layout is saved before the Changing event. A handler that cancels
                // therefore still leaves that save in place.
                if (_persistenceHelper.PersistentAutoSaveLayout && !String.IsNullOrEmpty(_activePerspective))
                {
                    SavePerspectiveLayout(_activePerspective);
                }

                // Returns true when a handler set CancelActivation. In that case only the layout
                // save above has taken effect.
                if (OnActivePerspectiveChanging(guid))
                {
                    return;
                }
                frameManager =
                    (IDesktopFrameManager)
                    ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID);

                if (frameManager != null)
                {
                    // The facade window stays shown during the switch. ResetFacadeWindow hides it
                    // in the finally block.
                    frameManager.ShowFacadeWindow(true);
                }

                #region Deactivate

                IPerspective activePerspective = null;
                if (!String.IsNullOrEmpty(_activePerspective))
                {
                    _perspectives.TryGetValue(_activePerspective, out activePerspective);
                }

                if (activePerspective != null)
                {
                    CancelEventArgs args = new CancelEventArgs(
                        false);

                    // The old perspective may veto its deactivation, in which case the method
                    // returns and the old perspective stays active.
                    activePerspective.BeforePerspectiveDeactivated(args);

                    if (!args.Cancel)
                    {
                        // Only applications flagged UnloadApplication are unloaded, and every
                        // running instance matching their assembly and type is affected. The list
                        // is cleared afterwards so the new perspective can fill it.
                        foreach (DDPApplicationData myData in _activePerspectiveApplications)
                        {
                            if (myData.UnloadApplication)
                            {
                                object[] runningApplications =
                                    _desktopApplicationManager.RunningApplications.GetByAssemblyAndType(myData.AssemblyName, myData.TypeName);
                                foreach (object runningApplication in runningApplications)
                                {
                                    _desktopApplicationManager.UnloadApplication(runningApplication);
                                }
                            }
                        }
                        _activePerspectiveApplications.Clear();
                    }
                    else
                    {
                        return;
                    }

                    if (args.Cancel)
                    {
                        return;
                    }
                }

                #endregion

                // Set before BeforePerspectiveActivated so the hook and the internal layout
                // manager already see the new id.
                SetActivePerspectiveGuid(guid);

                #region Activate Perspective

                CancelEventArgs activateArgs = new CancelEventArgs(false);

                newPerspective.BeforePerspectiveActivated(activateArgs, _activePerspectiveApplications);

                // Revert to last active perspective
                if (activateArgs.Cancel)
                {
                    // Only the id is reverted. The old perspective has already received
                    // BeforePerspectiveDeactivated and its flagged applications were unloaded, and
                    // AfterPerspectiveDeactivated is not called.
                    SetActivePerspectiveGuid(previousPerspectiveGUID);
                    return;
                }
                // Loads the applications that BeforePerspectiveActivated put into the list. These
                // are also the ones checked for unloading at the next switch.
                foreach (DDPApplicationData myPerspAppData in _activePerspectiveApplications)
                {
                    _desktopApplicationManager.LoadApplication(myPerspAppData.AssemblyName, myPerspAppData.TypeName,
                                                               myPerspAppData.XmlConfiguration);
                }

                // This starts true only when an internal layout manager exists. If the layout is
                // available and restoring succeeds with a usable tool window state, the restored
                // layout is kept. Without an internal manager, with no stored layout, or with a
                // state of Invalid, Empty or LostToolWindow, the perspective's default layout is
                // built instead.
                bool restoreLayoutResult = _internalLayoutManager != null;
                if (isLayoutAvailable && _internalLayoutManager != null)
                {
                    RestoreLayoutResult restoreResult = new RestoreLayoutResult();
                    restoreLayoutResult =
                            _internalLayoutManager.RestorePerspectiveLayout(GuidHelper.NormalizeGUID(guid),
                                                                            ref restoreResult);
                    if (restoreResult.ToolWindowState == RestoreLayoutState.Invalid ||
                        restoreResult.ToolWindowState == RestoreLayoutState.Empty ||
                        restoreResult.ToolWindowState == RestoreLayoutState.LostToolWindow)
                    {
                        restoreLayoutResult = false;
                    }
                }
                if (!isLayoutAvailable || !restoreLayoutResult)
                {
                    // The default layout is saved under the shared default layout ID, which is
                    // what ResetToDefault restores.
                    newPerspective.InitializeDefaultLayout();
                    _desktopLayoutManager.SaveCurrentLayout(
                            PerspectivesConstants.PerspectiveDefaultLayoutID);
                }


                // Raised after the layout is in place. PerspectiveApplication uses it to update
                // the toggle states of the perspective actions.
                OnActivePerspectiveChanged(guid);

                #endregion

                // The old perspective's After hook runs only after the new perspective is fully
                // set up.
                if (activePerspective != null)
                {
                    activePerspective.AfterPerspectiveDeactivated();
                }

                newPerspective.AfterPerspectiveActivated();

                // Only perspectives allowed to start up are remembered as the last active
                // perspective.
                if (newPerspective.CanBeActivatedOnStartup())
                {
                    _persistenceHelper.PersistentLastActivePerspective = _activePerspective;
                }
            }
            catch (Exception ex)
            {
                // Every failure is wrapped, so an unknown guid surfaces as an ActivationException
                // nested inside another ActivationException.
                throw new ActivationException(ex);
            }
            finally 
            {
                if (_internalLayoutManager != null)
                {
                    _internalLayoutManager.ActivatePerspectiveFinished();
                }
                
                ResetFacadeWindow(frameManager);
            }
        }

        /// <summary>
        /// Event fired before the active perspective will be changed.
        /// </summary>
        /// <remarks>
        /// Don't do time-consuming tasks here. Else there is the possibility, that
        /// the GUI hangs. To do stuff for specific perspectives use the provided events
        /// from the <see cref="IPerspective" />-Interface.
        /// </remarks>
        public event PerspectiveActivatedEventHandler ActivePerspectiveChanging;

        /// <summary>
        /// Event fired when the curretn perspective was changed.
        /// </summary>
        /// <remarks>
        /// Don't do time-consuming tasks here. Else there is the possibility, that
        /// the GUI hangs. To do stuff for specific perspectives use the provided events
        /// from the <see cref="IPerspective" />-Interface.
        /// </remarks>
        public event PerspectiveEventHandler ActivePerspectiveChanged;

        #endregion

        #region IPerspectiveAutoStoreGetSet Members

        /// <summary>
        /// Tells whether the layout gets automatically saved when another perspective
        /// gets activated.
        /// </summary>
        public bool AutoStoreLayout
        {
            get { return _persistenceHelper.PersistentAutoSaveLayout; }
            set { _persistenceHelper.PersistentAutoSaveLayout = value; }
        }

        #endregion

        #region IPerspectiveDefaultGetSet Members

        /// <summary>
        /// Gets or sets the default perspective's unique id.
        /// </summary>
        public string DefaultPerspective
        {
            get { return _persistenceHelper.PersistentDefaultPerspective; }
            set { _persistenceHelper.PersistentDefaultPerspective = value; }
        }

        #endregion

        #endregion

        #endregion

        #region Protected methods

        /// <summary>
        /// Handlers run synchronously on the calling thread. Their exceptions propagate into the
        /// calling register or unregister method.
        /// </summary>
        protected void OnPerspectiveRegistered(
            string guid)
        {
            if (PerspectiveRegistered != null)
            {
                PerspectiveRegistered(
                    this,
                    new PerspectiveEventArgs(
                        guid));
            }
        }

        protected void OnPerspectiveUnRegistering(
            string guid)
        {
            if (PerspectiveUnRegistering != null)
            {
                PerspectiveUnRegistering(
                    this,
                    new PerspectiveEventArgs(
                    guid));
            }
        }

        protected void OnPerspectiveUnRegistered(
            string guid)
        {
            if (PerspectiveUnRegistered != null)
            {
                PerspectiveUnRegistered(
                    this,
                    new PerspectiveEventArgs(
                    guid));
            }
        }

        /// <summary>
        /// The args carry the current and the requested id. The method returns false when no
        /// handler is attached or no handler cancels.
        /// </summary>
        protected bool OnActivePerspectiveChanging(
            string guid)
        {
            PerspectiveActivatedEventArgs args = new PerspectiveActivatedEventArgs(
                _activePerspective,
                guid);

            if (ActivePerspectiveChanging != null)
            {
                ActivePerspectiveChanging(
                    this,
                    args);
            }

            return args.CancelActivation;
        }

        protected void OnActivePerspectiveChanged(string guid)
        {
            if (ActivePerspectiveChanged != null)
            {
                ActivePerspectiveChanged(
                    this,
                    new PerspectiveEventArgs(
                        guid));
            }
        }

        /// <summary>
        /// Hides the facade and repaints the main window. Control.FromHandle yields null when the
        /// handle is not a control of this process, in which case the refresh is skipped.
        /// </summary>
        private static void ResetFacadeWindow(IDesktopFrameManager frameManager)
        {
            if (frameManager != null)
            {
                frameManager.ShowFacadeWindow(false);

                Form mainWindow = Control.FromHandle(frameManager.Hwnd) as Form;

                if (mainWindow != null && !mainWindow.IsDisposed)
                {
                    mainWindow.Refresh();
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sets the active perspective by use of the setter method.
        /// </summary>
        /// <param name="guid">The identifier of a perspective.</param>
        private void SetActivePerspectiveGuid(string guid)
        {
            // All active-id changes go through here, which keeps the internal layout manager
            // informed of every switch and revert.
            _activePerspective = guid;

            if (_internalLayoutManager != null)
            {
                _internalLayoutManager.NewActivePerspective(guid);
            }
        }

        /// <summary>
        /// Does nothing when the layout manager does not implement the internal interface.
        /// </summary>
        private void ResetPerspectiveLayout(IPerspective perspective)
        {
            if (_internalLayoutManager != null)
            {
                _internalLayoutManager.RemovePerspectiveLastLayout(perspective.GUID);
            }
        }

        /// <summary>
        /// Layouts are stored under the normalized guid, matching SavePerspectiveLayout and
        /// RestorePerspectiveLayout.
        /// </summary>
        private bool IsPerspectiveLayoutAvailable(string guid)
        {
            if (String.IsNullOrEmpty(guid))
            {
                return false;
            }
            return _desktopLayoutManager.IsLayoutAvailable(GuidHelper.NormalizeGUID(guid));
        }

        /// <summary>
        /// An empty or null guid is ignored rather than saved under an empty layout name.
        /// </summary>
        private void SavePerspectiveLayout(string guid)
        {
            if (String.IsNullOrEmpty(guid))
            {
                return;
            }

            _desktopLayoutManager.SaveCurrentLayout(GuidHelper.NormalizeGUID(guid));
        }

        #endregion

        #region Members

        /// <summary>
        /// The internal collection of perspectives.
        /// </summary>
        private readonly Dictionary<string, IPerspective> _perspectives = new Dictionary<string, IPerspective>();

        /// <summary>
        /// The unique id of the current active perspective.
        /// </summary>
        private string _activePerspective = PerspectivesConstants.DefaultPerspectiveID;

        /// <summary>
        /// Applications belonging to the active perspective. BeforePerspectiveActivated fills the
        /// list, ActivatePerspective loads them, and the next deactivation unloads the flagged ones
        /// and clears it.
        /// </summary>
        private readonly System.Collections.Generic.List<DDPApplicationData> _activePerspectiveApplications =
            new System.Collections.Generic.List<DDPApplicationData>();

        #endregion
    }
}
