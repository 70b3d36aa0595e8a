/*
 * Provides an asynchronous progress action that records the DTM a search was requested for. Run
 * resets the cancellation flag and passes the DTM info to the base command handler, which leads to
 * Execute. Execute stores the info and, unless a cancel has been recorded, starts a short
 * background task. NonShared creation gives each import its own flag and stored DTM info.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using CommonServiceLocator;
using MelmeNix.Application.lorveZa.Integration.Interface;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Services;

namespace MelmeNix.lorveZa.Integration
{
    [Export(typeof(ISearchForDtmAction))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SearchForDtmAction : ProgressAction, ISearchForDtmAction
    {
        private const string ResourceKey = "MelmeNix.Application.Resources:Ui.ApplicationResource:";
        private bool _isCanceled;
        private ILorveZaService _lorveZaService;
        private IDtmInfo _interestedDtmInfo;
        private IMarshal _marshal;

        private string _noSetupFoundMessage;

        /// <summary>
        /// Looks up ILocalizeService through ServiceLocator.Current, so the locator must be
        /// configured before MEF constructs this part. The title and the no-setup message are
        /// resolved once, here.
        /// </summary>
        [ImportingConstructor]
        public SearchForDtmAction(ILorveZaService lorveZaService, IMarshal marshal)
            : base(string.Empty, string.Empty)
        {
            ILocalizeService localizeService = ServiceLocator.Current.GetInstance<ILocalizeService>();

            Title = localizeService.GetLocalizedStringByFullKey(ResourceKey + "SearchForDtmAction_Text_Title");
            _noSetupFoundMessage = localizeService.GetLocalizedStringByFullKey(ResourceKey + "SearchForDTMDialog_Text_NoSetup");
            _lorveZaService = lorveZaService;
            _marshal = marshal;
        }

        /// <summary>
        /// PrepareExecute always returns true after clearing the cancel flag, so every call reaches
        /// CommandHandler.
        /// </summary>
        public void Run(IDtmInfo dtmInfo)
        {
            if (PrepareExecute())
            {
                CommandHandler(this, new SearchForDtmEventArgs(dtmInfo));
            }
        }

        public override void Execute(EventArgs e)
        {
            SearchForDtmEventArgs eventArgs = e as SearchForDtmEventArgs;
            if (eventArgs == null)
            {
                return;
            }

            _interestedDtmInfo = eventArgs.DtmInfo;

            // A Cancel recorded between PrepareExecute and this point makes Execute return after
            // storing the DTM info.
            if (this._isCanceled)
            {
                return;
            }

            #pragma warning disable CS4014 // This method call must be awaited and the call site is not suspended until the call completes
            // The task is not awaited, so Execute returns before the 200 ms sleep finishes.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(200);
            });
            #pragma warning restore CS4014 // This method call must be awaited and the call site is not suspended until the call completes
        }

        public override bool Enabled => true;

        protected override bool IsExecutable => true;

        public override bool IsAsynchronous => true;

        protected override bool PrepareExecute()
        {
            _isCanceled = false;

            return true;
        }

        public override bool CanExecute(EventArgs eventArgs)
        {
            return true;
        }

        public override bool IsCancelable => false;

        /// <summary>
        /// Sets the flag and always returns true, even though IsCancelable reports false.
        /// </summary>
        public override bool Cancel()
        {
            _isCanceled = true;
            return _isCanceled;
        }
    }
}
