/*
 * Turns a DTM state value into a localized display string. DtmStateService is a MEF export of
 * IDtmStateService, and its constructor takes the localize service from the global service
 * locator, so the locator must be set up before this part is created. GetStateInformation switches
 * on the state, picks one of the full resource keys held as constants, and returns the text the
 * localize service gives for that key. Eight enum cases have their own keys. Every other value
 * shares the going-offline key with the DTMGoingOffline case.
 */
using System.ComponentModel.Composition;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// No creation policy attribute is given, so MEF's default policy decides whether importers
    /// share one instance.
    /// </summary>
    [Export(typeof(IDtmStateService))]
    public class DtmStateService : IDtmStateService
    {
        /// <summary>
        /// These are full resource keys of the form assembly:category.resource:name, looked up with
        /// GetLocalizedStringByFullKey.
        /// </summary>
        private const string BusyStateLocalizedResource = "MelmeNix.Application.Resources:Ui.ApplicationResource:Network_State_Busy";
        private const string CommunicationSetLocalizedResource = "MelmeNix.Application.Resources:Ui.ApplicationResource:Network_State_CommunicationSet";
        private const string GoingOfflineLocalizedResource = "MelmeNix.Application.Resources:Ui.ApplicationResource:Network_State_GoingOffline";
        private const string GoingOnlineLocalizedResource = "MelmeNix.Application.Resources:Ui.ApplicationResource:Network_State_GoingOnline";
        private const string RunningLocalizedResource = "MelmeNix.Application.Resources:Ui.ApplicationResource:Network_State_Running";
        private const string DestroyedLocalizedResource = "MelmeNix.Application.Resources:Ui.ApplicationResource:Network_State_Destroyed";
        private const string OnlineLocalizedResource = "MelmeNix.Application.Resources:Ui.ApplicationResource:Network_State_Online";
        /// <summary>
        /// Unlike the other constants, this name has no LocalizedResource suffix. It backs the
        /// DTMCommProblemDetected case.
        /// </summary>
        private const string CommunicationDisturbedResource = "MelmeNix.Application.Resources:Ui.ApplicationResource:Network_State_CommunicationDisturbed";
        /// <summary>
        /// Set once in the constructor and used by every branch of GetStateInformation.
        /// </summary>
        private readonly ILocalizeService _localizeService;

        /// <summary>
        /// The localize service is resolved from the service locator because this export has no
        /// importing constructor.
        /// </summary>
        public DtmStateService()
        {
            this._localizeService = ServiceLocator.Current.GetInstance<ILocalizeService>();
        }

        /// <summary>
        /// The result is whatever the localize service returns for the chosen key. Nothing is
        /// cached or formatted here, so each call asks the service again. For example, DTMRunning
        /// leads to the Network_State_Running key.
        /// </summary>
        public string GetStateInformation(DTMStateEnum state)
        {
            switch (state)
            {
                case DTMStateEnum.DTMBusy:
                    return this._localizeService.GetLocalizedStringByFullKey(BusyStateLocalizedResource);

                case DTMStateEnum.DTMOnline:
                    return this._localizeService.GetLocalizedStringByFullKey(OnlineLocalizedResource);

                case DTMStateEnum.DTMCommunicationSet:
                    return this._localizeService.GetLocalizedStringByFullKey(CommunicationSetLocalizedResource);

                case DTMStateEnum.DTMGoingOnline:
                    return this._localizeService.GetLocalizedStringByFullKey(GoingOnlineLocalizedResource);

                case DTMStateEnum.DTMGoingOffline:
                    return this._localizeService.GetLocalizedStringByFullKey(GoingOfflineLocalizedResource);

                case DTMStateEnum.DTMRunning:
                    return this._localizeService.GetLocalizedStringByFullKey(RunningLocalizedResource);

                case DTMStateEnum.DTMDestroyed:
                    return this._localizeService.GetLocalizedStringByFullKey(DestroyedLocalizedResource);

                // This state gets the communication-disturbed text, not a key named after the
                // state itself.
                case DTMStateEnum.DTMCommProblemDetected:
                    return this._localizeService.GetLocalizedStringByFullKey(CommunicationDisturbedResource);

                // Any other state, including ones added to the enum later, is shown with the
                // "going offline" text.
                default:
                    return this._localizeService.GetLocalizedStringByFullKey(GoingOfflineLocalizedResource);
            }
        }
    }
}
