/*
 * Uploads several DTM setup packages to the service one after another as a cancelable asynchronous
 * progress action. Run stores the callback, resets the counter through PrepareExecute and passes a
 * MultipleDtmSetupUploadEventArgs to the base command handling. Execute uploads each package and
 * folds its progress into an overall percentage. Only when every package succeeds does it
 * reinitialize the service and call the finished callback on the UI thread. A failure shows a
 * localized message instead, and cancellation stops without any notice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CommonServiceLocator;
using MelmeNix.Application.lorveZa.Integration.Interface;
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;

namespace MelmeNix.lorveZa.Integration
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(IUploadAllDtmSetupAction))]
    public class UploadAllDtmSetupAction : ProgressAction, IUploadAllDtmSetupAction
    {
        /// <summary>
        /// Set by Cancel; read between uploads and by the callbacks handed to the service.
        /// </summary>
        private bool _isCanceled;
        private readonly ILorveZaService _lorveZaService;
        private readonly IMarshal _marshal;
        private readonly string _failedMessage;
        private Action _finishedCallbackAction;
        private int _setupCount;
        private string _currentDtmName;
        /// <summary>
        /// Zero-based index of the package being uploaded, used to scale the overall progress.
        /// </summary>
        private int _theOneUnderProcess;

        public UploadAllDtmSetupAction()
            : base("", "")
        {

        }

        [ImportingConstructor]
        public UploadAllDtmSetupAction(ILorveZaService lorveZaService, IMarshal marshal, ILocalizeService localizeService)
            : this()
        {
            _lorveZaService = lorveZaService;
            _marshal = marshal;
            Title = localizeService.GetLocalizedStringByKey(ResourceCategory.Control, "Progress_Title_UploadMuplitpleSetupsToStore");
            Label = localizeService.GetLocalizedStringByKey(ResourceCategory.Control, "Progress_Label_UploadMuplitpleSetupsToStore");
            _failedMessage = localizeService.GetLocalizedStringByKey(ResourceCategory.Control, "Progress_ErrorMessage_UploadMuplitpleSetupsToStore");
        }


        public void Run(IDictionary<UploadDtmSetupInformation, IList<IDtmInfo>> dtmSetups, Action finishedCallbackAction)
        {
            _isCanceled = false;
            _finishedCallbackAction = finishedCallbackAction;

            if (PrepareExecute())
            {
                base.CommandHandler(this, new MultipleDtmSetupUploadEventArgs(dtmSetups, finishedCallbackAction));
            }
        }

        public override void Execute(EventArgs e)
        {
            var multipleDtmSetupUploadEventArgs = e as MultipleDtmSetupUploadEventArgs;
            // Any other argument type is ignored, so nothing is uploaded and the callback is not
            // called.
            if (multipleDtmSetupUploadEventArgs == null)
            {
                return;
            }

            _setupCount = multipleDtmSetupUploadEventArgs.DtmSetupPackages.Count;

            // Returns before any upload and without calling the finished callback. This also keeps
            // _setupCount from being zero when UpdateProgress divides by it.
            if ( _setupCount == 0)
            {
                return;
            }

            // The callback carried by the args replaces the one Run stored.
            _finishedCallbackAction = multipleDtmSetupUploadEventArgs.FinishedCallback;

            foreach (var dtmSetupPackage in multipleDtmSetupUploadEventArgs.DtmSetupPackages)
            {
                if (_isCanceled)
                {
                    return;
                }

                _currentDtmName = dtmSetupPackage.Key.PackageName;

                UploadDtmSetupResult uploadResult = _lorveZaService.UploadDtmSetupToLorveZa(dtmSetupPackage.Value,
                                                                 dtmSetupPackage.Key,
                                                                 UpdateProgress,
                                                                 IsUploadOperationCanceled);
                // Checked again after the upload returns, so a cancel during it neither counts the
                // package nor shows a failure message.
                if (_isCanceled)
                {
                    return;
                }

                if (uploadResult == UploadDtmSetupResult.Failed)
                {
                    // The remaining packages are skipped and the finished callback is not called.
                    _marshal.ToUiThread(ShowResult);
                    return;
                }

                ++_theOneUnderProcess;
            }

            // Reached only after all packages uploaded with no failure or cancel.
            _lorveZaService.Initialize();

            _marshal.ToUiThread(()=> _finishedCallbackAction());
        }

        public override bool Enabled
        {
            get { return true; }
        }

        protected override bool IsExecutable
        {
            get { return true; }
        }

        public override bool IsAsynchronous
        {
            get { return true; }
        }

        protected override bool PrepareExecute()
        {
            _theOneUnderProcess = 0;
            return true;
        }

        private bool IsUploadOperationCanceled()
        {
            return _isCanceled;
        }

        private void UpdateProgress(int progress, string message)
        {
            if (_isCanceled)
            {
                return;
            }

            // Uses integer arithmetic. With 4 setups, the second package (index 1) at 50 percent
            // gives 1*100/4 + 50/4 = 25 + 12 = 37.
            int totalProgress = _theOneUnderProcess * 100 / _setupCount + progress / _setupCount;

            // Label, package name and message are joined with no separator.
            string currentLabel = Label + _currentDtmName;
            Progress(Title, totalProgress, currentLabel + message);
        }

        public override bool CanExecute(EventArgs eventArgs)
        {
            return true;
        }

        #region Cancelable
        public override bool IsCancelable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only sets the flag; an upload already in progress stops only if the service checks
        /// IsUploadOperationCanceled.
        /// </summary>
        public override bool Cancel()
        {
            _isCanceled = true;
            return _isCanceled;
        }

        #endregion

        private void ShowResult()
        {
            ServiceLocator.Current.GetInstance<IMessageBoxService>().Show(_failedMessage);
        }
    }
}
