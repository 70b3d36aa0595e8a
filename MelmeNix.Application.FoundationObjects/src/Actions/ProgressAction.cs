using System;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.FoundationObjects.Actions
{
    /// <summary>
    /// An action that shows a progress bar while it runs: PrepareExecute runs first, then the
    /// progress bar runs Execute (on a worker thread when IsAsynchronous), then FinalizeExecute.
    /// A sub action added with AddSubProgressAction reports into this action's progress bar.
    /// </summary>
    public abstract class ProgressAction : BaseAction, IProgressAction
    {
        private readonly ProgressAssembler _progressAssembler = new ProgressAssembler();
        private IProgressBarFactory _progressBarFactory;
        private EventArgs _eventArgs;
        private ProgressAction _parentAction;
        private int _subProgressIndex;

        protected ProgressAction(string title, string label)
        {
            Title = title;
            Label = label;
        }

        protected ProgressAction(IUserAccountService userAccountService)
            : base(userAccountService)
        {
        }

        public virtual event EventHandler IsMultipleThreadWorkFinished;

        /// <summary>
        /// The arguments the command was started with.
        /// </summary>
        protected EventArgs EventArgs
        {
            get { return _eventArgs; }
        }

        public string Title { get; set; }

        public string Label { get; set; }

        public bool IsDone { get; set; }

        public virtual bool IsCancelable
        {
            get { return false; }
        }

        public virtual bool IsAsynchronous
        {
            get { return false; }
        }

        public virtual bool IsMultipleThreadInsideAction
        {
            get { return false; }
        }

        protected IProgressBar Progressbar { get; private set; }

        public virtual bool Cancel()
        {
            return false;
        }

        /// <summary>
        /// Called by the progress bar: runs Execute with the arguments the handler was given.
        /// </summary>
        public void PerformAction()
        {
            Execute(_eventArgs);
            IsDone = true;
        }

        public override void CommandHandler(object sender, EventArgs eventArgs)
        {
            bool prepareSucceed = false;
            try
            {
                IsDone = false;
                _eventArgs = eventArgs;
                prepareSucceed = IsUserAllowed() && PrepareExecute();
                if (!prepareSucceed)
                {
                    return;
                }

                if (_parentAction != null)
                {
                    // A sub action reports into its parent's progress bar and runs in place.
                    PerformAction();
                    return;
                }

                Progressbar = ProgressBarFactory.CreateProgressBar();
                Progressbar.Title = Title;
                Progressbar.SetLabelValue(Label);
                Progressbar.Initialize(this);
                Progressbar.ShowProgressUi();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
            finally
            {
                FinalizeExecute(prepareSucceed);
                _parentAction = null;
            }
        }

        protected virtual bool PrepareExecute()
        {
            return true;
        }

        protected virtual void FinalizeExecute(bool prepareSucceed)
        {
            CleanupProgressBar();
        }

        /// <summary>
        /// Lets the given action report into this action's progress bar, taking the given share of
        /// the progress that is still to come.
        /// </summary>
        protected void AddSubProgressAction(ProgressAction subAction, float ratioOfRemainingProgress)
        {
            if (subAction == null)
            {
                return;
            }

            subAction._parentAction = this;
            subAction._subProgressIndex = _progressAssembler.AppendSubProgress(ratioOfRemainingProgress);
        }

        /// <summary>
        /// Reports progress (0 to 100) with a message; the key is not used.
        /// </summary>
        protected void Progress(string key, int progress, string message)
        {
            if (_parentAction != null)
            {
                _parentAction.SetProgressValue(_parentAction._progressAssembler.CalcSubProgress(_subProgressIndex, progress), message);
                return;
            }

            SetProgressValue(_progressAssembler.CalcMainProgress(progress), message);
        }

        protected void UpdateProgress(int progress)
        {
            Progress(string.Empty, progress, null);
        }

        protected void AddProgress(int progress)
        {
            IProgressBar progressBar = CurrentProgressBar;
            int current = progressBar == null ? 0 : progressBar.Value;
            UpdateProgress(Math.Min(100, current + progress));
        }

        protected void SetIndeterminateMode(string title, string label, bool isIndeterminate)
        {
            IProgressBar progressBar = CurrentProgressBar;
            if (progressBar == null)
            {
                return;
            }

            progressBar.Title = title;
            progressBar.SetLabelValue(label);
            progressBar.SetIndeterminateMode(isIndeterminate);
        }

        protected void OnIsMultipleThreadWorkFinished()
        {
            var handler = IsMultipleThreadWorkFinished;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hands the progress bar back to its factory; a sub action leaves its parent's bar alone.
        /// </summary>
        protected void CleanupProgressBar()
        {
            if (Progressbar != null)
            {
                ProgressBarFactory.DisposeProgressBar(Progressbar);
                Progressbar = null;
            }

            _progressAssembler.Reset();
        }

        protected void CleanProgressBar()
        {
            CleanupProgressBar();
        }

        private IProgressBarFactory ProgressBarFactory
        {
            get
            {
                return _progressBarFactory ?? (_progressBarFactory = ServiceLocator.Current.GetInstance<IProgressBarFactory>());
            }
        }

        private IProgressBar CurrentProgressBar
        {
            get { return _parentAction != null ? _parentAction.CurrentProgressBar : Progressbar; }
        }

        private void SetProgressValue(int value, string message)
        {
            if (Progressbar == null)
            {
                return;
            }

            Progressbar.Value = value;
            if (!string.IsNullOrEmpty(message))
            {
                Progressbar.SetLabelValue(message);
            }
        }
    }
}
