/*
 * Shows the communication channels of a DTM in a grid and offers a context menu of channel
 * functions for the row that was clicked. Initialize reads the functions XML template from
 * parameters[0], the catalog from [1], the DTM proxy from [2] and the DTM ID from [4]. It builds
 * the channel list, selects the first row and stores the template and ID for later menu building.
 * The grid menu opens only after a preview mouse-down has set a one-shot flag, and the custom menu
 * is rebuilt on each request from the selected row's channel proxy. DTMChannelItem is the row
 * shape shared with the selection dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using Microsoft.Practices.Prism.Commands;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Infrastructure.OnlineHelp;
using MelmeNix.Application.ApplicationDialogs.Service;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    [Export("DTMChannelDisplayWindow", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(View.DTMChannelDisplayWindow))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DTMChannelDisplayViewModel : Infrastructure.Dialog.DialogViewModelBase
    {
        #region Public properties

        private readonly ObservableCollection<DTMChannelItem> _channelItems = new ObservableCollection<DTMChannelItem>();
        private readonly ILocalizeService _localizeService;
        private readonly IProtocolHelper _protocolHelper;
        private readonly DTMChannelDisplayContextMenuBuilder _dtmChannelDisplayContextMenuBuilder;

        // The ID of the DTM
        private string _dtmId;

        // The XML template for common commands of DTM's communication channel
        private string _channelFunctionsXmlTemplate;

        public bool IsHelpAvailable { get; set; }

        public DTMChannelItem SelectedItem { get; set; }

        public ObservableCollection<DTMChannelItem> ChannelItems
        {
            get { return _channelItems; }
        }

        public ICommand CloseCommand { get; set; }

        public ICommand ShowGridMenuCommand { get; set; }

        public ICommand PreviewMouseDownCommand { get; set; }

        /// <summary>
        /// One-shot flag set by a preview mouse-down and cleared after each grid menu request, so
        /// only a menu request that follows a mouse press opens the custom menu.
        /// </summary>
        private bool _canMoveContextMenuItem;

        #endregion Public properties

        #region Constructors

        [ImportingConstructor]
        public DTMChannelDisplayViewModel(
            IDialogService dialogService,
            ILocalizeService localizeService,
            DTMChannelDisplayContextMenuBuilder dtmChannelDisplayContextMenuBuilder,
            IProtocolHelper protocolHelper)
            : base(dialogService)
        {
            _localizeService = localizeService;
            _dtmChannelDisplayContextMenuBuilder = dtmChannelDisplayContextMenuBuilder;
            _protocolHelper = protocolHelper;

            CloseCommand = new DelegateCommand(CloseWindow);
            PreviewMouseDownCommand = new DelegateCommand<Object>(OnPreviewMouseDownCommand);
            ShowGridMenuCommand = new DelegateCommand<Object>(OnShowGridMenuCommand);
        }

        #endregion Constructors

        #region Public methods

        public override void Initialize(params object[] parameters)
        {
            base.Initialize(parameters);

            // Help is always reported as available here, whereas the selection dialogs ask the
            // help manager.
            IsHelpAvailable = true;
            Title = _localizeService.GetLocalizedStringByKey(ResourceCategory.DataManagementResource,
                "DTMChannelDisplayWindow_Title_Name");

            // The list is built before SelectedItem is set so that the first sorted row gets
            // selected; with no channels, SelectedItem stays null.
            InitializeChannelList(parameters[1] as IDTMCatalog, parameters[2] as IDTMProxy);

            SelectedItem = ChannelItems.FirstOrDefault();

            _channelFunctionsXmlTemplate = parameters[0] as string;
            _dtmId = parameters[4] as string;
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Initializes the underlying list of communication channels
        /// </summary>
        /// <param name="dtmCatalogue"></param>
        /// <param name="dtmProxy"></param>
        private void InitializeChannelList(IDTMCatalog dtmCatalogue, IDTMProxy dtmProxy)
        {
            ChannelItems.Clear();

            Collection<DTMChannelItem> dtmChannelItems = new Collection<DTMChannelItem>();
            
            // Reads the live channel proxies from the DTM; channels that report no supported
            // protocols are left out of the grid.
            foreach (ICommChannelProxy commChannelProxy in dtmProxy.CommChannels)
            {
                var supportedProtocols = commChannelProxy.SupportedProtocols;

                if (supportedProtocols.Length > 0)
                {
                    // The protocol helper turns the protocol array into one display string with
                    // the help of the catalog.
                    string protocolNames = _protocolHelper.FormatProtocolList(dtmCatalogue, supportedProtocols);

                    var item = new DTMChannelItem
                    {
                        ChannelID = commChannelProxy.ChannelID,
                        ChannelLabel = commChannelProxy.ChannelLabel,
                        ProtocolNames = protocolNames,
                        CommChannelProxy = commChannelProxy
                    };
                    
                    dtmChannelItems.Add(item);
                }
            }

            // Rows are sorted by ChannelID as strings, so a channel "10" comes before a channel
            // "2".
            foreach (var item in dtmChannelItems.OrderBy(item => item.ChannelID).ToArray())
            {
                this.ChannelItems.Add(item);
            }
        }

        private void CloseWindow()
        {
            CloseDialog();
        }

        private void OnPreviewMouseDownCommand(object obj)
        {
            _canMoveContextMenuItem = true;
        }

        private void OnShowGridMenuCommand(object parameter)
        {
            // Prevent the FDT built-in context menu to be displayed
            if (!_canMoveContextMenuItem)
            {
                return;
            }

            GridMenuEventArgs e = parameter as GridMenuEventArgs;
            // Only a row-cell menu request builds the custom menu; other grid menu types fall
            // through and still clear the flag below.
            if (e != null && e.MenuType == GridMenuType.RowCell)
            {
                // Convert relative mouse position to absolute
                System.Drawing.Point mousePointer = System.Windows.Forms.Control.MousePosition;

                // Create new context menu built specifically for channel grid
                ContextMenu channelContextMenu = _dtmChannelDisplayContextMenuBuilder.CreateContextMenuItems(
                    _channelFunctionsXmlTemplate, SelectedItem.CommChannelProxy, _dtmId);

                channelContextMenu.IsOpen = true;
                channelContextMenu.PointToScreen(new Point(x: mousePointer.X, y: mousePointer.Y));
                // Any key pressed while the menu handles input closes its hosting popup through
                // ContextMenuPreviewKeyDown.
                channelContextMenu.PreviewKeyDown += ContextMenuPreviewKeyDown;
            }
            _canMoveContextMenuItem = false;
        }

        /// <summary>
        /// Treats the sender's parent as a Popup and closes that popup, not the menu itself.
        /// </summary>
        private void ContextMenuPreviewKeyDown(object sender, EventArgs e)
        {
            ((Popup)((FrameworkElement)sender).Parent).IsOpen = false;
        }

        #endregion Private methods
    }

    /// <summary>
    /// Represents a FDT DTM/device communication channel
    /// </summary>
    public class DTMChannelItem
    {
        public string ChannelID { get; set; }
        public string ChannelLabel { get; set; }
        public string ProtocolNames { get; set; }
        /// <summary>
        /// Always equals ChannelID; it has no separate backing value.
        /// </summary>
        public String AutomationId { get { return ChannelID; } }
        /// <summary>
        /// Set only by the display dialog; the selection dialog leaves it null.
        /// </summary>
        public ICommChannelProxy CommChannelProxy { get; set; }
    }
}
