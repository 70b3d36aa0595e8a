/*
 * Picks the communication channel of a DTM that matches the protocols a caller needs, either
 * automatically or by letting the user choose. Initialize takes the catalog, the DTM proxy, the
 * required protocols and the caller's ArrayList as parameters 0 to 3. It builds a filtered, sorted
 * channel list and decides the outcome from its size. Select replaces the list contents with the
 * chosen ID. The interoperability setting, read from the runtime configuration in the constructor,
 * allows a looser protocol match when the exact one finds nothing.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;

using Cinch;

using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Infrastructure.OnlineHelp;

using MelmeNix.Runtime;
using MelmeNix.Runtime.Utilities;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    [Export("DTMChannelSelectionDialog", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(View.DTMChannelSelectionWindow))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DTMChannelSelectionViewModel : DialogViewModelBase
    {
        #region Public properties

        /// <summary>
        /// In case of null then no protocol filtering shall happen and ALL channels shall be displayed.
        /// </summary>
        private readonly Nullable<bool> _hartBasicAndFskInteroperabilityEnabled;

        private readonly IOnlineHelpManager _onlineHelpManager;

        private readonly IProtocolHelper _protocolHelper;

        private readonly ObservableCollection<DTMChannelItem> _channelItems = new ObservableCollection<DTMChannelItem>();

        /// <summary>
        /// Replaced by the caller's list in Initialize; the empty list here only avoids null before
        /// that.
        /// </summary>
        private ArrayList _selectedIDs = new ArrayList();

        public ICommand SelectCommand { get; set; }

        public ICommand CloseCommand { get; set; }

        public bool IsHelpVisible
        {
            get { return _onlineHelpManager.IsHelpAvailable; }
        }

        public ObservableCollection<DTMChannelItem> ChannelItems
        {
            get { return _channelItems; }
        }

        public DTMChannelItem SelectedItem { get; set; }

        #endregion Public properties

        #region Constructors

        [ImportingConstructor]
        public DTMChannelSelectionViewModel(
            IDialogService dialogService,
            IOnlineHelpManager onlineHelpManager,
            ILocalizeService localizeService,
            IProtocolHelper protocolHelper,
            IBaseAppServiceRegister baseAppServiceRegister
            )
            : base(dialogService)
        {
            _onlineHelpManager = onlineHelpManager;
            _protocolHelper = protocolHelper;

            SelectCommand = new SimpleCommand<object, object>(CanSelect, SelectExecute);

            Title = localizeService.GetLocalizedStringByKey(ResourceCategory.DataManagementResource, "ChannelSelectionDialog_Text_Title");
            CloseCommand = new SimpleCommand<object, object>(CloseExecute);

            // The runtime configuration is parsed once per instance; LoadXml throws on malformed
            // XML, which makes construction fail.
            string runtimeConfiguration = baseAppServiceRegister.GetRuntimeConfiguration(false);
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            xmlDocument.LoadXml(runtimeConfiguration);
            // Holds null, true or false; only true turns on the fallback match in
            // InitializeChannelList.
            _hartBasicAndFskInteroperabilityEnabled = HartBasicAndFskInteroperabilityResolver.GetInteroperabilityEnabledSettingFromXmlDocument(xmlDocument);
        }

        #endregion Constructors

        #region Methods

        public override void Initialize(params object[] parameters)
        {
            var dtmCatalogue = parameters[0] as IDTMCatalog;
            var dtmProxy = parameters[1] as IDTMProxy;
            var requiredProtocols = parameters[2] as IReadOnlyCollection<BusProtocol>;

            this.InitializeChannelList(dtmCatalogue, dtmProxy, requiredProtocols);

            // Must be a list the caller passes in, because the single-channel case writes into it
            // straight away.
            _selectedIDs = parameters[3] as ArrayList;

            int channelCount = ChannelItems.Count;
            // Zero channels gives DialogResult false with nothing added. One channel gives true
            // with its ID already added to the caller's list. Three channels give null, with the
            // first row preselected for the user.
            if (channelCount == 0)
            {
                DialogResult = false;
            }
            else if (channelCount == 1)
            {
                DialogResult = true;
                _selectedIDs.Add(ChannelItems.First().ChannelID);
            }
            else
            {
                SelectedItem = ChannelItems.FirstOrDefault();
                DialogResult = null;
            }

            base.Initialize(parameters);
        }

        /// <summary>
        /// Initializes the underlying list of communication channels
        /// </summary>
        /// <param name="dtmCatalogue"></param>
        /// <param name="dtmProxy"></param>
        /// <param name="requiredProtocols"></param>
        private void InitializeChannelList(IDTMCatalog dtmCatalogue, IDTMProxy dtmProxy, IReadOnlyCollection<BusProtocol> requiredProtocols)
        {
            ChannelItems.Clear();

            Collection<DTMChannelItem> dtmChannelItems = new Collection<DTMChannelItem>();

            foreach (var commChannelInfo in dtmProxy.CommChannelInfos)
            {
                var supportedProtocolsArray = commChannelInfo.SupportedProtocols.ToArray();
                // With null or empty required protocols, every supported protocol is kept, so any
                // channel with at least one protocol is listed.
                if (requiredProtocols != null && requiredProtocols.Count > 0)
                {
                    var protocolArrayList = new ArrayList();
                    foreach (var supportedProtocol in supportedProtocolsArray)
                    {
                        var supportedProtocolId = supportedProtocol.ProtocolId;
                        // First pass: keep each supported protocol whose ProtocolId equals that of
                        // a required protocol.
                        if (requiredProtocols.Any(requiredProtocol => requiredProtocol.ProtocolId.Equals(supportedProtocolId)))
                        {
                            protocolArrayList.Add(supportedProtocol);
                        }
                    }

                    // The second pass runs only when the exact pass found nothing and the setting
                    // is true; HartOperations.IsMatch then decides the looser match. For example,
                    // with required [A] and supported [B, C], no IDs match, but if IsMatch(B, A)
                    // holds, B is kept.
                    if (_hartBasicAndFskInteroperabilityEnabled == true && protocolArrayList.Count == 0)
                    {
                        foreach (var supportedProtocol in supportedProtocolsArray)
                        {
                            if (requiredProtocols.Any(x => HartOperations.IsMatch(supportedProtocol, x)))
                            {
                                protocolArrayList.Add(supportedProtocol);
                            }
                        }
                    }

                    // Copied back into a typed array so the code below treats filtered and
                    // unfiltered channels alike; an empty result drops the channel.
                    supportedProtocolsArray = new BusProtocol[protocolArrayList.Count];
                    protocolArrayList.CopyTo(supportedProtocolsArray, 0);
                }

                if (supportedProtocolsArray.Length != 0)
                {
                    string protocolNames = _protocolHelper.FormatProtocolList(dtmCatalogue, supportedProtocolsArray);
                    var item = new DTMChannelItem { ChannelID = commChannelInfo.Id, ChannelLabel = commChannelInfo.Label, ProtocolNames = protocolNames };
                    dtmChannelItems.Add(item);
                }
            }

            // Sorted by ChannelID as strings, so "10" comes before "2".
            foreach (var item in dtmChannelItems.OrderBy(item => item.ChannelID).ToArray())
            {
                ChannelItems.Add(item);
            }
        }

        private void SelectExecute(object obj)
        {
            // Clears the caller's list first so it ends with exactly one ID, unlike the
            // multi-select dialog, which appends.
            _selectedIDs.Clear();
            _selectedIDs.Add(SelectedItem.ChannelID);

            this.DialogResult = true;
            this.CloseDialog();
        }

        private bool CanSelect(object args)
        {
            // Select stays disabled until a row is selected.
            return SelectedItem != null;
        }

        private void CloseExecute(object obj)
        {
            CloseDialog();
        }

        #endregion Methods
    }
}
