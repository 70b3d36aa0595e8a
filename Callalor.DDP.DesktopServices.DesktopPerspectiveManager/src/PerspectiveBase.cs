using System;
using System.ComponentModel;
using System.Collections.Generic;
using Callalor.DDP.DesktopObjects.Actions;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;
using Callalor.DDP.FoundationObjects.Localization;

namespace Callalor.DDP.DesktopServices.DesktopPerspectiveManager
{
    /// <summary>
    /// Base class for calling the Perspective Manager
    /// overwrite all the OnYourNeeded functions
    /// </summary>
    public class PerspectiveBase : IPerspective
    {
        /// <summary>
        /// container for the perspective GUID
        /// </summary>
        private readonly string _guid;
        /// <summary>
        /// container to display the perspective icon and namein the overall layout
        /// </summary>
        protected Action _action;
        /// <summary>
        ///  container for displaying the perspective information
        /// </summary>
        protected LocalizationString _perspectiveName;
         /// <summary>
        /// Creates a PerspectiveBase Object with a perspective GUID
        /// </summary>
        /// <param name="guid"></param>
        public PerspectiveBase(string guid)
        {
            // The GUID is stored without validation; null or duplicate values are not rejected
            // here.
            this._guid = guid;
        }

        /// <summary>
        /// Creates a PerspecitveBase Object with a action and perspective GUID
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="action"></param>
        public PerspectiveBase(string guid, Action action)
        {
            this._guid = guid;
            this._action = action;
        }
 
        /// <summary>
        /// implements <see cref="IPerspective.GUID"/>
        /// </summary>
        public string GUID
        {
            get
            {
                return _guid;
            }
        }
        /// <summary>
        ///implements <see cref="IPerspective.InitializeDefaultLayout"/> 
        /// </summary>
        public void InitializeDefaultLayout()
        {
            // Public members only forward to the protected virtual On... hooks, so subclasses
            // change behaviour by overriding the hooks and the IPerspective surface stays fixed.
            this.OnInitializeDefaultLayout();
        }
        /// <summary>
        /// Implement this method to initialize your perspective.
        /// Add applications perspective manager is not loaded yet.
        /// </summary>
        protected virtual void OnInitializeDefaultLayout()
        {
        }
        /// <summary>
        /// implements IPerspective.Action
        /// </summary>
        public Action Action
        {
            get
            {
                return _action;
            }
        }

        /// <summary>
        /// implements IPerspective.CanBeActivatedOnStartup
        /// </summary>
        /// <returns></returns>
        public bool CanBeActivatedOnStartup()
        {
            return OnCanBeActivatedOnStartup();
        }
        /// <summary>
        /// implements IPerspective.BeforePerspectiveActivated
        /// </summary>
        /// <param name="queryCancelActivated"></param>
        /// <param name="applicationsToBeLoaded"></param>
        public void BeforePerspectiveActivated(CancelEventArgs queryCancelActivated, List<DDPApplicationData> applicationsToBeLoaded)
        {
            // Overrides may add entries to applicationsToBeLoaded as well as set Cancel; the list
            // is the caller's, so additions are visible to it after the call.
            this.OnBeforePerspectiveActivated(queryCancelActivated, applicationsToBeLoaded);
        }

        /// <summary>
        /// Implement this method to be called when Activating this perspective.
        /// It enables you to tell perspective manager which applications to load
        /// It can also Cancel activation of this perspective.
        /// By default no extra applications will be loaded
        /// </summary>
        /// <param name="queryCancelActivated"></param>
        /// <param name="applicationsToBeLoaded"></param>
        protected virtual void OnBeforePerspectiveActivated(CancelEventArgs queryCancelActivated, List<DDPApplicationData> applicationsToBeLoaded)
        {
            // The default explicitly clears Cancel, so an override that calls the base after
            // setting Cancel to true undoes its own cancellation.
            queryCancelActivated.Cancel = false;
        }
        /// <summary>
        /// implements IPerspective.AfterPerspectiveActivated
        /// </summary>
        public void AfterPerspectiveActivated()
        {
            this.OnAfterPerspectiveActivated();
        }
        /// <summary>
        /// Implement this method to be called right after this perspective has been activated.
        /// The necessary applications are loaded into the UI.
        /// </summary>
        protected virtual void OnAfterPerspectiveActivated()
        {
        }
        /// <summary>
        /// implements IPerspective.BeforePerspectiveDeactivated
        /// </summary>
        /// <param name="queryCancelDeactivated"></param>
        public void BeforePerspectiveDeactivated(CancelEventArgs queryCancelDeactivated)
        {
            this.OnBeforePerspectiveDeactivated(queryCancelDeactivated);
        }
        /// <summary>
        /// implements IPerspective.BeforePerspectiveRegistered
        /// </summary>
        /// <param name="querycancelRegistering"></param>
        public void BeforePerspectiveRegistered(CancelEventArgs querycancelRegistering)
        {
            this.OnBeforePerspectiveRegistered(querycancelRegistering);
        }
        /// <summary>
        /// implements IPerspective.AfterPerspectiveRegistered
        /// </summary>
        public void AfterPerspectiveRegistered()
        {
            this.OnAfterPerspectiveRegistered();
        }
        /// <summary>
        /// implements IPerspective.BeforePerspectiveUnregistered
        /// </summary>
        /// <param name="querycancelUnRegistering"></param>
        public void BeforePerspectiveUnregistered(CancelEventArgs querycancelUnRegistering)
        {
            this.OnBeforePerspectiveUnregistered(querycancelUnRegistering);
        }
        /// <summary>
        /// implements IPerspective.AfterPerspectiveUnregistered
        /// </summary>
        public void AfterPerspectiveUnregistered()
        {
            this.OnAfterPerspectiveUnregistered();
        }
        /// <summary>
        /// Implement this method to be called right before this perspective needs to be unregistered.
        /// This allows you to Cancel unregistering of this perspective.
        /// </summary>
        /// <param name="querycancelUnRegistering"></param>
        protected virtual void OnBeforePerspectiveUnregistered(CancelEventArgs querycancelUnRegistering)
        {
        }
        /// <summary>
        /// Implement this method to be called right before this perspective needs to be registered.
        /// This allows you to Cancel registering of this perspective.
        /// </summary>
        /// <param name="querycancelRegistering"></param>
        protected virtual void OnBeforePerspectiveRegistered(CancelEventArgs querycancelRegistering)
        {
        }
        /// <summary>
        /// Implement this method to be called right after this perspective has been registered.
        /// Still valid, but the usage of this should be from now on incorporated in the 
        /// call IPerspective.Initialize()
        /// </summary>
        protected virtual void OnAfterPerspectiveRegistered()
        {
        }

        /// <summary>
        /// Implement this method to be called right after this perspective has been unregistered.
        /// </summary>
        protected virtual void OnAfterPerspectiveUnregistered()
        {
        }

        /// <summary>
        /// Implement this method to be called when deactivating this perspective.
        /// </summary>
        /// <param name="queryCancelDeactivated"></param>
        protected virtual void OnBeforePerspectiveDeactivated(CancelEventArgs queryCancelDeactivated)
        {
            // As with activation, the base resets Cancel to false; call the base first if an
            // override wants to cancel deactivation.
            queryCancelDeactivated.Cancel = false;
        }
        /// <summary>
        /// implements IPerspective.AfterPerspectiveDeactivated
        /// </summary>
        public void AfterPerspectiveDeactivated()
        {
            this.OnAfterPerspectiveDeactivated();
        }
        /// <summary>
        /// Implement this method to be called right after this perspective has been deactivated.
        /// Any applications loaded in this method should be closed first; all unsaved data will be lost!
        /// </summary>
        protected virtual void OnAfterPerspectiveDeactivated()
        {
        }
        /// <summary>
        /// Implement this method to be called when the perspectives needs to decide whether it
        /// neads to and can be activated.
        /// Only perspectives that can be activated on startup are activated after initialization.
        /// </summary>
        /// <returns></returns>
        protected virtual bool OnCanBeActivatedOnStartup()
        {
            // By default every perspective allows activation on startup; override to return false
            // to exclude it.
            return true;
        }
        /// <summary>
        /// implements IPerspective.Name
        /// </summary>
        public string Name
        {
            get
            {
                // A localized name set through SetPerspectiveName takes precedence over the action
                // text; with neither present the name is an empty string, never null.
                if (_perspectiveName != null)
                {
                    return _perspectiveName.Value;
                }
                else if (_action != null)
                {
                    // Only _action is checked for null here, not its Text.
                    return (_action.Text.Text);
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Set PerspectiveName 
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="baseName"></param>
        /// <param name="token"></param>
        protected virtual void SetPerspectiveName(string assembly, string baseName, string token)
        {

            // The as-cast yields null if the manager returned is not an AssemblyResource; in that
            // case the name is left unchanged and no error is raised.
            AssemblyResource assemblyResource = GlobalResourceManager.GetInstance().CreateLocalizationManager(LocalizationManagerTypes.AssemblyResource) as AssemblyResource;
            if (assemblyResource != null)
            {   // specify a name
                // SetAssembly takes the base name first and the assembly second, the reverse of
                // this method's parameter order.
                assemblyResource.SetAssembly(baseName, assembly);
                _perspectiveName = assemblyResource.CreateLocalizationString(token);
            }
        }
    }
}
