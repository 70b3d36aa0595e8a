/*
 * Searches for DTMs that could replace the selected device's DTM and shows any found in a
 * selection dialog. PrepareExecute uses a flag guarded by a lock to refuse a second run while one
 * is active, and it subscribes to the replace service's progress and finished events. Execute
 * starts the search, waits for it, and reads the list that OnSearchFinished stored.
 * FinalizeExecute clears the flag and unsubscribes. Cancel stops a search still in progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Fdt;
using CommonServiceLocator;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Actions
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ReplaceDtmAction : ProgressAction
    {
        /// <summary>
        /// Resource text placed before every progress message from the search.
        /// </summary>
        private readonly string _progressLabelPrefix;
        /// <summary>
        /// Filled by OnSearchFinished and cleared at the start of each Execute, so a list from an
        /// earlier search is never shown.
        /// </summary>
        private List<IDtmInfo> _suitableDtms;
        /// <summary>
        /// True from a successful PrepareExecute until its FinalizeExecute; read and written only
        /// under _lock.
        /// </summary>
        private bool _replacingInProgress;
        private readonly object _lock = new object();
        private readonly IReplaceDtmService _replaceDtmService;

        [ImportingConstructor]
        public ReplaceDtmAction(IReplaceDtmService replaceDtmService) : base(TokenBundle.ResourceManager.GetString("ReplaceDtm_Text_ProgressTitle"), string.Empty)
        {
            _replaceDtmService = replaceDtmService;
            _suitableDtms = null;
            _replacingInProgress = false;
            _progressLabelPrefix = TokenBundle.ResourceManager.GetString("ReplaceDtm_Text_ProgressLabel");
            Operation = UserAccountOperationEnum.DtmReplace;
        }

        #region IAction

        public override void Execute(EventArgs e)
        {
            _suitableDtms = null;
            var projectService = ServiceLocator.Current.GetInstance<IProjectService>();
            var activeNode = projectService.ActiveNode;
            if (activeNode == null)
                return;

            var selectedDtm = activeNode.ListItem;
            if (selectedDtm == null)
                return;

            // Execute reads the search result only after WaitForSearching returns.
            _replaceDtmService.SearchSuitableDtms(selectedDtm);
            _replaceDtmService.WaitForSearching();

            // While the desktop is shutting down, neither the not-found message nor the dialog is
            // shown.
            if (_desktopFrameManager.DesktopState == DesktopState.Killing)
                return;

            var messageBoxService = ServiceLocator.Current.GetInstance<IMessageBoxService>();
            var logService = ServiceLocator.Current.GetInstance<ILog4NetService>();
            var localizeService = ServiceLocator.Current.GetInstance<ILocalizeService>();
            // A missing list and an empty list both lead to the not-found message.
            if (_suitableDtms == null || _suitableDtms.Count == 0)
            {
                var message = localizeService.GetLocalizedStringByKey(ResourceCategory.LanguageResources, "DeviceCommands_Text_ReplaceDtmNotFound");
                messageBoxService.Show(message, MessageBoxButtons.OK);
                return;
            }

            var dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
            var replaceDtmSelectionDialog = ServiceLocator.Current.GetInstance<IDialogViewModel>("ReplaceDtmSelectionDialog");
            // The dialog receives the list of candidates; Execute only shows it and logs, and does
            // not act on the selection itself.
            replaceDtmSelectionDialog.Initialize(new object[] { _suitableDtms });
            dialogService.ShowDialog(replaceDtmSelectionDialog);
            logService.LogInfo(this, "Replacing DTM Starts.");
        }

        /// <summary>
        /// Sets Enabled from the user's right to the DtmReplace operation and a project that is not
        /// read-only, then defers to the base class.
        /// </summary>
        public override bool CanExecute(EventArgs eventArgs)
        {
            var userAccountService = ServiceLocator.Current.GetInstance<IUserAccountService>();
            var projectService = ServiceLocator.Current.GetInstance<IProjectService>();
            Enabled = userAccountService.IsOperationValid(Operation) && !projectService.IsReadonly;

            return base.CanExecute(eventArgs);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// A second run while one is active returns false and leaves the first run's flag and
        /// subscriptions as they are.
        /// </summary>
        protected override bool PrepareExecute()
        {
            lock (_lock)
            {
                if (_replacingInProgress)
                {
                    return false;
                }

                _replacingInProgress = true;
            }

            _replaceDtmService.Progress += OnSearchProgress;
            _replaceDtmService.Finished += OnSearchFinished;

            return true;
        }

        /// <summary>
        /// When prepare failed, the flag and subscriptions belong to the run still in progress, so
        /// only the base finalization happens.
        /// </summary>
        protected override void FinalizeExecute(bool prepareSucceed)
        {
            if (!prepareSucceed)
            {
                base.FinalizeExecute(prepareSucceed);
                return;
            }

            lock (_lock)
            {
                _replacingInProgress = false;
            }

            _replaceDtmService.Progress -= OnSearchProgress;
            _replaceDtmService.Finished -= OnSearchFinished;
            base.FinalizeExecute(prepareSucceed);
        }

        /// <summary>
        /// Cancels only a search that is still running; any exception from the service is swallowed
        /// and reported as false.
        /// </summary>
        public override bool Cancel()
        {
            try
            {
                if (_replaceDtmService.SearchInProgress())
                    _replaceDtmService.CancelSearch();

                return true;
            }
            catch
            {
                return false;
            }
        }

        public override bool IsCancelable
        {
            get { return true; }
        }

        #endregion

        #region event-handlers

        private void OnSearchProgress(ProgressInfo progressInfo)
        {
            var message = _progressLabelPrefix + progressInfo.Message;
            // The progress label is the prefix followed by the service's message, for example
            // prefix + "Scanning" when the message is "Scanning".
            Progress(string.Empty, progressInfo.PercentComplete, message);
        }

        /// <summary>
        /// Stores the result under the lock that Execute's reset does not use, then clears the
        /// progress bar.
        /// </summary>
        private void OnSearchFinished(List<IDtmInfo> searchResult)
        {
            lock (_lock)
            {
                _suitableDtms = searchResult;
            }

            CleanProgressBar();
        }
        #endregion
    }
}
