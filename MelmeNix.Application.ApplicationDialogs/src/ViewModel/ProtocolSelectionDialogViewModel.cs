/*
 * Lets the user pick one bus protocol for a channel, or for devices on a channel, and hands the
 * choice back through a list the caller supplies. Initialize reads the protocols, that result
 * list, a channel id and optional device ids. It sets the title, info text and help topic, and
 * fills ProtocolCollection from the DTM catalogue. AddCommand is enabled only while SelectedItem
 * is set. It overwrites the caller's list with the chosen protocol Guid, sets DialogResult to true
 * and closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows.Input;

using Cinch;

using MelmeNix.Application.ApplicationDialogs.View;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Infrastructure.OnlineHelp;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    /// <summary>
    /// A view model for the ProtocolSelectionDialog.
    /// </summary>
    [Export("ProtocolSelectionDialog", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(ProtocolSelectionDialog))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ProtocolSelectionDialogViewModel : DialogViewModelBase
    {
        private readonly IDtmCatalogueService _mDtmCatalogueService;
        private readonly ObservableCollection<DialogProtocolInfo> _protocolCollection = new ObservableCollection<DialogProtocolInfo>();
        private readonly IOnlineHelpManager _onlineHelpManager;
        private readonly ILocalizeService _localizeService = null;
        /// <summary>
        /// The caller's own list object from parameters[1]. AddExecute writes the chosen Guid into
        /// it, so the caller reads the result from its own reference after the dialog closes.
        /// </summary>
        private List<Guid> _selected;

        [ImportingConstructor]
        public ProtocolSelectionDialogViewModel(IDialogService dialogService, IOnlineHelpManager onlineHelpManager, ILocalizeService localizeService, IDtmCatalogueService dtmCatalogueService)
            : base(dialogService)
        {
            _onlineHelpManager = onlineHelpManager;
            AddCommand = new SimpleCommand<object, object>(CanAdd, AddExecute);
            _localizeService = localizeService;
            // Initialize replaces this title with a channel-specific one, and it also replaces the
            // info text set below.
            Title = _localizeService.GetLocalizedStringByKey(ResourceCategory.LocalizeResources, "ProtocolSelectionDialog_Text_Title");
            CloseCommand = new SimpleCommand<object, object>(CloseExecute);
            _mDtmCatalogueService = dtmCatalogueService;
            ViewTextBlockInfo = localizeService.GetLocalizedStringByKey(ResourceCategory.LocalizeResources, "ProtocolSelectionDialog_Text_Info");
        }

        #region binding properties

        public ObservableCollection<DialogProtocolInfo> ProtocolCollection
        {
            get { return _protocolCollection; }
        }

        public string ViewTextBlockInfo { get; set; }

        public DialogProtocolInfo SelectedItem { get; set; }

        public ICommand AddCommand { get; set; }
        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// Holds the name of a HelpTopic enum value, chosen in Initialize according to the mode.
        /// </summary>
        public string HelpText { get; set; }

        public bool IsHelpVisible
        {
            get { return _onlineHelpManager.IsHelpAvailable; }
        }
        #endregion

        /// <summary>
        /// Each protocol is looked up in the catalogue by its id, for example with the filter
        /// "ProtocolID = '&lt;id&gt;'". Only the first match is used. Protocols with no match or an
        /// empty name are skipped, so the list can hold fewer entries than protoInfos. The
        /// catalogue's name and id are shown, not those of the BusProtocol.
        /// </summary>
        private void InitializeComboBox(BusProtocol[] protoInfos)
        {
            foreach (var p in protoInfos)
            {
                var protoModel = _mDtmCatalogueService.Catalogue.ProtocolQuery("ProtocolID = '" + p.ProtocolId +"'", string.Empty);
                if (protoModel == null || protoModel.Length == 0 || string.IsNullOrEmpty(protoModel[0].Name))
                {
                    continue;
                }
                var infos = new DialogProtocolInfo
                {
                    ProtocolName = protoModel[0].Name,
                    ProtocolGuid = protoModel[0].ProtocolId
                };
                ProtocolCollection.Add(infos);
            }
        }

        /// <inheritdoc />
        public override void Initialize(params object[] parameters)
        {
            // Expected order: protocol array, the result Guid list, channel id, then optional
            // device ids.
            var protoInfos = parameters[0] as BusProtocol[];
            _selected = parameters[1] as List<Guid>;
            string channelId = parameters[2].ToString();

            // With three parameters the dialog runs in channel mode. A fourth parameter switches
            // it to device mode and changes the info text and help topic.
            if (parameters.Length < 4)
            {
                Title = _localizeService.GetLocalizedStringByKey(ResourceCategory.LocalizeResources, "ProtocolSelection_For_Channel") + channelId;
                ViewTextBlockInfo = _localizeService.GetLocalizedStringByKey(ResourceCategory.LocalizeResources, "ProtocolSelectionDialog_Text_Info");
                InitializeComboBox(protoInfos);
                HelpText = HelpTopic.DialogSelectProtocolForNewChannel.ToString();
            }
            else
            {
                //To support add Sub-Protocol when select multiple Nodes
                Title = _localizeService.GetLocalizedStringByKey(ResourceCategory.LocalizeResources, "ProtocolSelection_For_Channel") + channelId;
                var format = _localizeService.GetLocalizedStringByKey(ResourceCategory.LocalizeResources, "ProtocolSelection_For_Device");
                var deviceIds = parameters[3].ToString();
                // The localized format receives the device ids as {0} and the channel id as {1}.
                ViewTextBlockInfo = string.Format(CultureInfo.CurrentCulture, format, deviceIds, channelId);
                InitializeComboBox(protoInfos);
                HelpText = HelpTopic.DialogSelectProtocolForNewDevice.ToString();
            }
            base.Initialize(parameters);
        }

        private void AddExecute(object obj)
        {
                // Clearing first leaves the list holding exactly one Guid, the selected one.
                _selected.Clear();
                _selected.Add(SelectedItem.ProtocolGuid);
            // Set before closing, so the caller can tell an accepted choice from a plain close.
            DialogResult = true;
            CloseExecute(obj);
        }

        private bool CanAdd(object args)
        {
            return SelectedItem != null;
        }

        private void CloseExecute(object obj)
        {
            // CloseCommand comes here directly, which leaves DialogResult and the result list
            // unchanged.
            CloseDialog();
        }
    }
}
