/*
 * Runs a catalogue update as a progress action, with one instance shared by every importer.
 * PrepareExecute refuses a start while the in-progress flag is set; otherwise it sets the flag and
 * attaches handlers to the catalogue service's Progress and Updated events. Execute starts the
 * update and waits on the service. FinalizeExecute forces the progress to 100, and clears the flag
 * and detaches the handlers only after a successful prepare. Cancel and the Updated handler also
 * clear the flag, and each progress message is wrapped in a localized label template.
 */
using CommonServiceLocator;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Runtime;
using System;
using System.ComponentModel.Composition;

namespace MelmeNix.Application.Actions
{
    /// <summary>
    /// Implements an action to update catalogue
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UpdateCatalogueAction : DeviceProgressAction
    {
        private IDtmCatalogueService _dtmCatalogueService;

        private readonly string _labelTemplate;
        private readonly IWindowsManagerService _windowsManagerService;
        /// <summary>
        /// Guards against a second concurrent update; while it is true, PrepareExecute returns
        /// false.
        /// </summary>
        private bool _updateInProgress;

        [ImportingConstructor]
        public UpdateCatalogueAction(IDtmCatalogueService dtmCatalogueService, IWindowsManagerService windowsManagerService)
            : base(TokenBundle.ResourceManager.GetString("UpdateCatalogue_Text_ProgressTitle"), string.Empty)
        {
            _dtmCatalogueService = dtmCatalogueService;
            _windowsManagerService = windowsManagerService;
            Operation = UserAccountOperationEnum.EditAndExport;
            _updateInProgress = false;

            _labelTemplate = TokenBundle.ResourceManager.GetString("UpdateCatalogue_Text_ProgressLabel");

            OnUpdateState(this, null);
        }

        #region DeviceProgressAction methods

        /// <summary>
        /// Cancels the update catalogue progress.
        /// </summary>
        /// <returns>True if update was successfully canceled</returns>
        public override bool Cancel()
        {
            try
            {
                // With no update running, nothing is sent to the service and true is still
                // returned; an exception from the service returns false and leaves the flag set.
                if (_updateInProgress)
                {
                    _dtmCatalogueService.Cancel();
                    _updateInProgress = false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Private methods

        protected void RegisterCatalogueEvents()
        {
            _dtmCatalogueService.Events.Progress += OnProgressEvent;
            _dtmCatalogueService.Events.Updated += CatalogueUpdated;
        }

        protected void UnregisterCatalogueEvents()
        {
            _dtmCatalogueService.Events.Progress -= OnProgressEvent;
            _dtmCatalogueService.Events.Updated -= CatalogueUpdated;
        }

        protected override bool PrepareExecute()
        {
            if (_updateInProgress)
            {
                return false;
            }

            // The handlers are attached only on this path, so a refused start never subscribes
            // them twice.
            _updateInProgress = true;
            RegisterCatalogueEvents();
            return true;
        }

        protected override void FinalizeExecute(bool prepareSucceed)
        {
            // The message is empty rather than null, so the override formats the template with an
            // empty string.
            var eventArgs = new ProgressEventArgs(ProgressEventArgs.ProgressType.DtmCatalogue, 100, string.Empty, true);

            // Force progress to 100% so user won't have to wait until progress catches up
            OnProgressEvent(this, eventArgs);

            base.FinalizeExecute(prepareSucceed);

            // The flag was set and the handlers attached only when PrepareExecute succeeded, so
            // they are reset only in that case; a refused second start leaves the running update's.
            if (prepareSucceed)
            {
                _updateInProgress = false;
                UnregisterCatalogueEvents();
            }

            // This runs whether or not prepare succeeded.
            _windowsManagerService.LastClickDeviceCatalogue = true;
            _windowsManagerService.LastClickGeneralInfo = false;
        }

        public override void Execute(EventArgs eventArgs)
        {
            _dtmCatalogueService.Update();
            _dtmCatalogueService.WaitForCatalogUpdating();
        }

        protected override void OnProgressEvent(object sender, ProgressEventArgs eventArgs)
        {
            // A non-null Message is inserted into the template with string.Format, while a null
            // one leaves the template unformatted; type, progress and Show carry over unchanged.
            var label = eventArgs.Message != null ? string.Format(_labelTemplate, eventArgs.Message) : _labelTemplate;
            eventArgs = new ProgressEventArgs(eventArgs.Type, eventArgs.Progress, label, eventArgs.Show);

            base.OnProgressEvent(sender, eventArgs);
        }

        protected void ShowErrorMessage(string errorMessage)
        {
            var message = TokenBundle.ResourceManager.GetString("DTMCatalogueUpdate_Text_Error");
            // The localized header and the service's text are separated by one blank line.
            _messageBoxService.Show(message + Environment.NewLine + Environment.NewLine + errorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private delegate void ErrorHandler(string message);

        private void CatalogueUpdated(object sender, string resultMessage)
        {
            // Clearing the flag here means a later Cancel skips the service call.
            _updateInProgress = false;

            // Only a non-empty result text is treated as an error; null or empty shows nothing.
            if (!string.IsNullOrEmpty(resultMessage))
            {
                Invoke(new Action(() => ShowErrorMessage(resultMessage)));
            }
        }

        #endregion
    }
}
