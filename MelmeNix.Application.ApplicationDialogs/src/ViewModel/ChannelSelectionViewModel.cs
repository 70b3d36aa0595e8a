/*
 * Lets the user pick communication channels from a list supplied by the caller, and reports the
 * choice by appending channel IDs to a list the caller owns. Initialize takes the channels as
 * parameters[0] and the caller's ArrayList as parameters[1]. It fills ChannelItems, preselects the
 * first channel and keeps the list reference. Add copies the ID of each selected item into that
 * list, sets DialogResult to true and closes. Close only closes, so the caller's list stays as it
 * was.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

using Cinch;

using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Infrastructure.OnlineHelp;

using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    [Export("ChannelSelectionDialog", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(View.ChannelSelectionWindow))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ChannelSelectionViewModel : DialogViewModelBase
    {
        #region Fields

        private readonly IOnlineHelpManager _onlineHelpManager;

        #endregion

        #region Properties

        public ICommand AddCommand { get; set; }
        public ICommand CloseCommand { get; set; }

        public bool IsHelpVisible
        {
            get
            {
                return _onlineHelpManager.IsHelpAvailable;
            }
        }

        public ObservableCollection<CommChannelInfo> ChannelItems
        {
            get { return _channelItems; }
        }

        public ObservableCollection<CommChannelInfo> SelectedItems
        {
            // Created lazily on first read, so callers never see null and every reader shares one
            // instance.
            get { return _selectedItems ?? (_selectedItems = new ObservableCollection<CommChannelInfo>()); }
        }

        private readonly ObservableCollection<CommChannelInfo> _channelItems = new ObservableCollection<CommChannelInfo>();
        /// <summary>
        /// Owned by the caller and filled in place; results flow back through this reference, not
        /// through a return value.
        /// </summary>
        private ArrayList _selectedIDs;
        private ObservableCollection<CommChannelInfo> _selectedItems;

        #endregion Properties

        #region ctor

        [ImportingConstructor]
        public ChannelSelectionViewModel(
            IDialogService dialogService, 
            IOnlineHelpManager onlineHelpManager,
            ILocalizeService localizeService)
            : base(dialogService)
        {
            _onlineHelpManager = onlineHelpManager;
            // CanAdd gates the command on SelectedItems holding at least one item.
            AddCommand = new SimpleCommand<object, object>(CanAdd, AddExecute);
            Title = localizeService.GetLocalizedStringByKey(ResourceCategory.DataManagementResource, "ChannelSelectionDialog_Text_Title");
            CloseCommand = new SimpleCommand<object, object>(CloseExecute);
        }

        #endregion

        #region Methods

        public override void Initialize(params object[] parameters)
        {
            var channelItems = parameters[0] as System.Collections.Generic.IEnumerable<CommChannelInfo>;

            // Cleared first so a repeated Initialize does not duplicate rows; a null or
            // non-matching parameters[0] makes the foreach throw.
            ChannelItems.Clear();
            foreach (CommChannelInfo item in channelItems)
            {
                ChannelItems.Add(item);
            }

            SelectedItems.Clear();
            // Preselects the first channel. With an empty list nothing is preselected, so CanAdd
            // returns false.
            if (ChannelItems.Any())
            {
                SelectedItems.Add(ChannelItems.First());
            }

            _selectedIDs = parameters[1] as ArrayList;
            base.Initialize(parameters);
        }

        private void AddExecute(object obj)
        {
            foreach (CommChannelInfo channelInfo in this.SelectedItems)
            {
                // IDs are appended rather than replacing the list; if the caller's list holds one
                // ID and two channels are selected, it ends up with three.
                this._selectedIDs.Add(channelInfo.Id);
            }
            
            // Set before closing so the caller sees true after the dialog returns.
            this.DialogResult = true;

            CloseExecute(obj);
        }

        private bool CanAdd(object args)
        {
            return this.SelectedItems.Any();
        }

        private void CloseExecute(object obj)
        {
            CloseDialog();
        }

        #endregion Methods
    }
}
