using System;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.FoundationObjects.Actions
{
    /// <summary>
    /// Base of the application's actions. An action runs when its command handler is called and
    /// the current user may perform its Operation; its enabled state is recomputed by UpdateState,
    /// and the user's right is read when the state is asked for: the shell makes its actions before
    /// the user logs in.
    /// </summary>
    public abstract class BaseAction : IAction, IDisposable
    {
        /// <summary>
        /// Ids of the project actions that other actions create through their factories.
        /// </summary>
        protected static class Commands
        {
            public const string CloseNew = "actionCloseNew";
            public const string CloseOpen = "actionCloseOpen";
            public const string Save = "actionSave";
            public const string SaveAs = "actionSaveAs";
        }

        protected IUserAccountService _userAccountService;
        protected IMessageBoxService _messageBoxService;
        protected IDesktopFrameManager _desktopFrameManager;
        protected IExceptionService _exceptionHandler;
        protected ILoggingService _loggingService;

        private bool _enabled;

        protected BaseAction()
            : this(ServiceLocator.Current.GetInstance<IUserAccountService>())
        {
        }

        protected BaseAction(IUserAccountService userAccountService)
        {
            _userAccountService = userAccountService;
            _messageBoxService = ServiceLocator.Current.GetInstance<IMessageBoxService>();
            _desktopFrameManager = ServiceLocator.Current.GetInstance<IDesktopFrameManager>();
            _exceptionHandler = ServiceLocator.Current.GetInstance<IExceptionService>();
            _loggingService = ServiceLocator.Current.GetInstance<ILoggingService>();
            Operation = UserAccountOperationEnum.Unspecified;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// The user account operation the current user must be allowed to perform;
        /// Unspecified needs no right.
        /// </summary>
        public UserAccountOperationEnum Operation { get; set; }

        public virtual string ActionID { get; set; }

        public IProjectService ProjectService
        {
            get { return ServiceLocator.Current.GetInstance<IProjectService>(); }
        }

        public ICursorStateService CursorStateService
        {
            get { return ServiceLocator.Current.GetInstance<ICursorStateService>(); }
        }

        public virtual bool IsToggleable
        {
            get { return false; }
        }

        public bool Toggle { get; set; }

        public virtual bool Enabled
        {
            get { return _enabled && IsUserAllowed(); }
            set
            {
                if (value != _enabled)
                {
                    _enabled = value;
                    RaiseCanExecuteChanged(EventArgs.Empty);
                }
            }
        }

        protected virtual bool IsExecutable
        {
            get { return true; }
        }

        public void ExecuteAction(EventArgs eventArgs)
        {
            CommandHandler(this, eventArgs);
        }

        public virtual bool CanExecute(EventArgs eventArgs)
        {
            return Enabled;
        }

        /// <summary>
        /// Runs the action when the user may perform its operation; an exception goes to
        /// HandleException.
        /// </summary>
        public virtual void CommandHandler(object sender, EventArgs eventArgs)
        {
            try
            {
                if (!IsUserAllowed())
                {
                    return;
                }

                Execute(eventArgs);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }

        public abstract void Execute(EventArgs eventArgs);

        public void UpdateState()
        {
            OnUpdateState(this, EventArgs.Empty);
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Recomputes Enabled from IsExecutable, and tells the command when it changed.
        /// </summary>
        protected virtual void OnUpdateState(object sender, EventArgs e)
        {
            bool enabled = IsExecutable;
            if (enabled != _enabled)
            {
                _enabled = enabled;
                RaiseCanExecuteChanged(EventArgs.Empty);
            }
        }

        protected void RaiseCanExecuteChanged(EventArgs eventArgs)
        {
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        protected virtual void HandleException(Exception e)
        {
            _exceptionHandler.HandleException(e);
        }

        protected IDTMProxy OpenDTMProxy(IProjectNode node)
        {
            return ServiceLocator.Current.GetInstance<IDtmProxyService>().OpenDtm(node);
        }

        protected bool IsUserAllowed()
        {
            return Operation == UserAccountOperationEnum.Unspecified
                || _userAccountService == null
                || _userAccountService.IsOperationValid(Operation);
        }
    }
}
