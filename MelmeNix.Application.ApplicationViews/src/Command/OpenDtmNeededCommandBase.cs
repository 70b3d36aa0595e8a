/*
 * Serves as the base for commands whose enabled state follows the DTM opened for the active
 * project node. On each ContextMenuBuildRequired event, OnDtmOpened recomputes IsCommandEnabled
 * through the user-account check, the open-DTM check and the subclass's CanEnableCommand, and
 * CanExecute returns that cached flag. CanExecuteChanged is always raised on the UI thread through
 * the marshal. Execute runs the subclass's ExecuteCommand under a waiting cursor, and exceptions
 * go to the imported exception service.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Fdt;
using MelmeNix.Application.Services;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Runtime;
using CommonServiceLocator;

namespace MelmeNix.Application.ApplicationViews.Command
{
    public abstract class OpenDtmNeededCommandBase : ICommand
    {
        private bool _isCommandEnabled;
        
        /// <summary>
        /// As a property import, this is set only after the importing constructor has run, and
        /// Execute dereferences it.
        /// </summary>
        [Import]
        public ICursorStateService CursorStateService
        {
            get; set;
        }

        #region Initializing

        [ImportingConstructor]
        protected OpenDtmNeededCommandBase(IProjectService projectService, IUserAccountService userAccountService, IProjectActiveNodeService projectActiveNodeService, IMarshal marshal)
        {
            Marshal = marshal;
            ProjectService = projectService;
            UserAccountService = userAccountService;
            ProjectActiveNodeService = projectActiveNodeService;
            ProjectActiveNodeService.ContextMenuBuildRequired += OnDtmOpened;
            // This is resolved through the global service locator, so the locator must be
            // configured before any subclass is constructed.
            ServiceLocator.Current.GetInstance<IDeviceRibbonMenuBuilder>().DeviceMenuChanged += DeviceMenuChanged;
        }

        #endregion

        #region properties

        protected IMarshal Marshal
        {
            get;
            private set;
        }

        [Import]
        public IExceptionService ExceptionHandler
        {
            get;
            set;
        }

        protected bool CurrentlyExecuting
        {
            get;
            set;
        }

        protected IProjectActiveNodeService ProjectActiveNodeService { get; set; }

        /// <summary>
        /// The setter raises CanExecuteChanged only when the value actually changes.
        /// </summary>
        protected bool IsCommandEnabled
        {
            get
            {
                return _isCommandEnabled;
            }
            set
            {
                if (_isCommandEnabled != value)
                {
                    _isCommandEnabled = value;
                    NotifyCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Subclasses set this operation, and IsOperationValid asks the user account service
        /// whether it is allowed.
        /// </summary>
        protected UserAccountOperationEnum Operation
        {
            get;
            set;
        }

        protected IProjectService ProjectService
        {
            get;
            set;
        }

        protected IUserAccountService UserAccountService
        {
            get;
            set;
        }

        #endregion

        public virtual bool CanExecute(object parameter)
        {
            return this.IsCommandEnabled;
        }



        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed, it's ok!")]
        public void Execute(object parameter)
        {
            // Re-entry guard: while CurrentlyExecuting is true, further calls return without doing
            // anything.
            if (CurrentlyExecuting)
            {
                return;
            }

            try
            {
                // Any exception thrown by ExecuteCommand or by the cursor wrapper goes to
                // HandleException instead of reaching the caller.
                CursorStateService.ExecuteWithWaitingStateCursor(() => this.ExecuteCommand(parameter));
            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }


        #region abstract methods

        protected abstract bool CanEnableCommand(IDTMProxy dtmProxy);

        protected abstract void ExecuteCommand(object parameter);

        #endregion

        protected virtual void UpdateFunctionId(IDTMProxy dtmProxy)
        {
        }

        protected virtual void UpdateChildrenState()
        {
        }

        protected void HandleException(Exception e)
        {
            ExceptionHandler.HandleException(e);
        }

        protected bool IsOperationValid()
        {
            return UserAccountService.IsOperationValid(Operation);
        }

        /// <summary>
        /// Returns true only when no node is active and the frame project's topology holds at least
        /// one node.
        /// </summary>
        protected bool IsRootSelectedAndExecutable()
        {
            if (ProjectService.ActiveNode == null && ProjectService.FrameProject != null
                && ProjectService.FrameProject.Topology != null)
            {
                return ProjectService.FrameProject.Topology.AllNodes.Count() > 0;
            }

            return false;
        }

        protected void NotifyCanExecuteChanged()
        {
            Marshal.ToUiThread(() => CanExecuteChanged(this, EventArgs.Empty));
        }

        private void DeviceMenuChanged(object sender, DeviceMenuChangedEventArgs e)
        {
            UpdateChildrenState();
        }

        /// <summary>
        /// Each of these conditions disables the command before the subclass is consulted: a
        /// missing frame project, a null proxy, a disallowed operation, or an activated DTM that is
        /// not open.
        /// </summary>
        private bool CalculateCanExecuteState(IDTMProxy dtmProxy)
        {
            if (ProjectService.FrameProject == null)
            {
                return false;
            }

            if (dtmProxy == null || !IsOperationValid())
            {
                return false;
            }

            if (!ProjectActiveNodeService.IsActivatedDtmOpened())
            {
                return false;
            }

            return CanEnableCommand(dtmProxy);
        }

        private void CheckStateForRootNode()
        {
            IsCommandEnabled = IsOperationValid() && CanEnableCommand(null);
        }

        /// <summary>
        /// The command is disabled first, so it stays off if the delayed open failed. With no
        /// active node the root check passes a null proxy, so CanEnableCommand overrides must
        /// accept null. The final notification fires even when the flag is unchanged.
        /// </summary>
        private void OnDtmOpened(object sender, DtmOpenedEventArgs e)
        {
            this.IsCommandEnabled = false;
            if (ProjectService.ActiveNode == null)
            {
                CheckStateForRootNode();
                UpdateChildrenState();
            }
            else
            {
                if (e.DelayOpenResult == DtmDelayOpenResult.Failed)
                {
                    return;
                }
                UpdateFunctionId(e.OpenedDtm);
                IsCommandEnabled = CalculateCanExecuteState(e.OpenedDtm);
                UpdateChildrenState();
            }
            NotifyCanExecuteChanged();
        }

        #region ICommand Members

        public event EventHandler CanExecuteChanged = (a, b) => { };

        #endregion
    }
}
