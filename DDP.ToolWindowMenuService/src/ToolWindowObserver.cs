/*
 * Keeps one tool window and a toggle-state menu action in step with each other.
 * CreateActionViewItem builds the action and its view item, registers the action in the pool, then
 * subscribes to the action's state changes and the window's title, destroy, activate and hide
 * events. CreateActionGroup can then wrap that view item in a group bound to a slot. Toggling the
 * action shows, activates or hides the window, and the window's activation or hiding writes the
 * state back. When the desktop starts, the description, category and state are refreshed, and
 * Destroy removes the pool entries and detaches the handlers.
 */
using System;

using Callalor.DDP.ActionCategoryService;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;

using Callalor.DDP.DesktopServices.DesktopFrameManager;

using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.ToolWindowMenuService {
    class ToolWindowObserver : IComparable {
        private readonly string _id;
        private readonly string _category;
        private readonly DesktopObjectPool desktopObjectPool;
        /// <summary>
        /// True only while DesktopStartedEventHandler sets the action state, so that the
        /// state-changed handler shows the window instead of activating it.
        /// </summary>
        private bool _isInDesktopStarted;
        private readonly ResourceString _resStringForDescription;
        private readonly ToolWindow _toolWindow;
        private Callalor.DDP.DesktopObjects.Actions.Action _action;
        private ActionViewItem _avi;
        private ActionGroup _ownGroup;

        private readonly IDesktopFrameManager _desktopFrameManager;

        internal ToolWindowObserver(ToolWindow toolWindow, DesktopObjectPool desktopObjectPool, string id, string category, ResourceString resStringForDescription) {
            _toolWindow            = toolWindow;
            this.desktopObjectPool = desktopObjectPool;
            _id                    = id;
            _category              = category;
            _resStringForDescription = resStringForDescription;
            // The result is dereferenced at once, so constructing an observer needs the frame
            // manager service to be registered.
            _desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
            _desktopFrameManager.Events.DesktopStarted += DesktopStartedEventHandler;
        }

        internal ToolWindow ToolWindow {
            get { return _toolWindow; }
        }

        internal string ID {
            get { return _id; }
        }

        #region Creation
        /// <summary>
        /// Creates the toggle-state action and its view item. The later casts to ToggleStateAction
        /// rely on this method having run first.
        /// </summary>
        internal ActionViewItem CreateActionViewItem() {
            _action                = desktopObjectPool.NewToggleStateAction();
            _action.Name           = _id;
            _action.Text.ConstantText = _toolWindow.Title.Text;
            UpdateActionDescription();
            AssignActionCategory();
            // Moves the window's shortcut key onto the action. Afterwards only the action carries
            // the key and the window's key is None.
            if (_toolWindow.Key.Key != System.Windows.Forms.Keys.None) {
                ((ToggleStateAction)_action).Key.Key = _toolWindow.Key.Key;
                _toolWindow.Key.Key = System.Windows.Forms.Keys.None;
            }
            _avi                   = desktopObjectPool.NewActionViewItem();
            _avi.Name              = _id;
            _avi.ActionReference.SetByObject(_action);
            desktopObjectPool.Actions.Add(_action);
            // Copies the state only when the window already exists; otherwise
            // DesktopStartedEventHandler copies it later.
            if (_toolWindow.IsCreated)
                ((ToggleStateAction)_action).CurrentState = _toolWindow.Active;
            // Subscribing after the state has been set keeps that first assignment from calling
            // Activate or Hide.
            Observe();
            return _avi;
        }

        /// <summary>
        /// Does nothing until CreateActionViewItem has produced _avi. The group is named with the
        /// id, which is the name Destroy uses to remove it.
        /// </summary>
        internal void CreateActionGroup(string slotGUID) {
            if (_avi!=null) {
                _ownGroup              = desktopObjectPool.NewActionGroup();
                _ownGroup.Name         = _id;
                _ownGroup.ActionGroupSlotItemReference.SetByGUID(slotGUID);
                _ownGroup.SubItems.Add(_avi);
                desktopObjectPool.ActionGroups.Add(_ownGroup);
            }
        }

        /// <summary>
        /// Entries are removed by name. Unobserve runs in every case and casts _action, so this
        /// expects CreateActionViewItem to have run.
        /// </summary>
        internal void Destroy() {
            if (_action!=null)
                desktopObjectPool.Actions.Remove(_action.Name);
            if (_ownGroup!=null)
                desktopObjectPool.ActionGroups.Remove(_ownGroup.Name);
            Unobserve();
        }
        #endregion

        #region Private utility functions
        internal void UpdateActionDescription() {
            if (_action != null && _toolWindow != null && _resStringForDescription != null) {
                // For example, a resource text "Toggles" and the title "Output" give "Toggles
                // 'Output'."
                _action.Description.ConstantText = _resStringForDescription.Text + " '" + _toolWindow.Title.Text + "'.";
            }
        }

        private void AssignActionCategory() {
            if (_action == null || String.IsNullOrEmpty(_category))
                return;
            // A category that is already set is kept, so running this again at desktop start never
            // replaces it.
            if (_action.ActionCategory.Reference != null)
                return;
            IActionCategoryService service = ServiceManager.GetInstance().QueryService(GUIDS.ServiceGUID) 
                as IActionCategoryService;
            if (service != null) {
                ActionCategory category = service.GetActionCategory(_category);
                if (category != null) {
                    _action.ActionCategory.SetByObject(category);
                }
            }
        }

        private void Unobserve() {
            ((ToggleStateAction)_action).StateChanged -= ToggleStateActionStateChangedEventHandler;
            _toolWindow.Title.ResourceItemChanged  -= ResourceItemChangedEventHandler;
            _toolWindow.Destroyed              -= ToolWindowDestroyedEventHandler;
            _toolWindow.ToolWindowActivated        -= ToolWindowActivatedEventHandler;
            _toolWindow.ToolWindowHidden           -= ToolWindowHiddenEventHandler;
        }

        private void Observe() {
            ((ToggleStateAction)_action).StateChanged += ToggleStateActionStateChangedEventHandler;
            _toolWindow.Title.ResourceItemChanged  += ResourceItemChangedEventHandler;
            _toolWindow.Destroyed              += ToolWindowDestroyedEventHandler;
            _toolWindow.ToolWindowActivated        += ToolWindowActivatedEventHandler;
            _toolWindow.ToolWindowHidden           += ToolWindowHiddenEventHandler;
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Repeats the description and category setup, which skip missing inputs, then copies the
        /// window's active flag into the action with the startup flag raised.
        /// </summary>
        private void DesktopStartedEventHandler(object sender, EventArgs args) {
            UpdateActionDescription();
            AssignActionCategory();
            if (_action != null && _toolWindow != null && _toolWindow.IsCreated) {
                _isInDesktopStarted = true;
                ((ToggleStateAction)_action).CurrentState = _toolWindow.Active;
                _isInDesktopStarted = false;
            }
        }

        /// <summary>
        /// Only hides the menu entry; the action stays in the pool until Destroy.
        /// </summary>
        private void ToolWindowDestroyedEventHandler(object sender, EventArgs args) {
            _action.Visible = false;
        }

        /// <summary>
        /// A true state shows the window during startup and activates it otherwise, and a false
        /// state hides it. The activate and hide handlers below assign the state only when it
        /// differs, which ends the round trip after one step.
        /// </summary>
        private void ToggleStateActionStateChangedEventHandler(object sender, EventArgs args) {
            if (((ToggleStateAction)_action).CurrentState) {
                if (_isInDesktopStarted) {
                    _toolWindow.Show();
                }
                else {
                    _toolWindow.Activate();
                }
            } else {
                _toolWindow.Hide();
            }
        }

        private void ResourceItemChangedEventHandler(ResourceItem sender, EventArgs args) {
            _action.Text.ConstantText = _toolWindow.Title.Text;
            UpdateActionDescription();
        }

        private void ToolWindowActivatedEventHandler(DesktopObject sender, EventArgs args) {
            if (!((ToggleStateAction)_action).CurrentState) {
                ((ToggleStateAction)_action).CurrentState = true;
            }
        }

        private void ToolWindowHiddenEventHandler(DesktopObject sender, EventArgs args) {
            if (((ToggleStateAction)_action).CurrentState) {
                ((ToggleStateAction)_action).CurrentState = false;
            }
        }
        #endregion

        #region IComparable implementation
        /// <summary>
        /// Orders observers by id using culture-sensitive string comparison. It throws for null or
        /// for any other type.
        /// </summary>
        public int CompareTo(object obj) {
            ToolWindowObserver observer = obj as ToolWindowObserver;
            if (observer == null)
                throw new ArgumentException("Object is not a ToolWindowObserver");
            return _id.CompareTo(observer._id);
        }
        #endregion
    }
}
