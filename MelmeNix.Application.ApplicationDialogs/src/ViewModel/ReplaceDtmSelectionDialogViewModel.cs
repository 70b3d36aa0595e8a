/*
 * Lets the user choose a replacement DTM for the project's active node from candidates given to
 * Initialize. ReplaceDtmCommand is enabled only while SelectedDtmInfo is set. It asks the project
 * service to swap the node's DTM for the selected type, then opens the node's DTM to check it. If
 * either step fails, a localized message is shown and logged and the dialog stays open. The dialog
 * closes only after both steps succeed, or through Cancel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

using ActiproSoftware.Windows.Extensions;

using Cinch;

using Microsoft.Practices.Prism.Commands;

using MelmeNix.Application.ApplicationDialogs.View;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    /// <summary>
    /// A view model for the ReplaceDtmSelectionDialog.
    /// </summary>
    [Export("ReplaceDtmSelectionDialog", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(ReplaceDtmSelectionDialog))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReplaceDtmSelectionDialogViewModel : DialogViewModelBase
    {
        private IDtmInfo _selectedDtmInfo;
        /// <summary>
        /// Built once per type and reused for each change notification of SelectedDtmInfo.
        /// </summary>
        private static readonly PropertyChangedEventArgs _selectedDtmInfoArgs = ObservableHelper.CreateArgs<ReplaceDtmSelectionDialogViewModel>(args => args.SelectedDtmInfo);
        private readonly ILocalizeService _localizeService;
        private readonly IProjectService _projectService;
        private readonly IFdtProject _fdtProject;
        private readonly ILog4NetService _loggingService;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IProjectActiveNodeService _projectActiveNodeService;
        
        public IDtmInfo SelectedDtmInfo
        {
            get { return _selectedDtmInfo; }
            set
            {
                // Notifies only on a real change, so setting the same value again raises no event.
                if (_selectedDtmInfo != value)
                {
                    _selectedDtmInfo = value;
                    NotifyPropertyChanged(_selectedDtmInfoArgs);
                }
            }
        }

        public ObservableCollection<IDtmInfo> ValidDtmInfos { get; private set; }

        public ICommand ReplaceDtmCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        [ImportingConstructor]
        public ReplaceDtmSelectionDialogViewModel(IDialogService dialogService, ILocalizeService localizeService, IProjectService projectService, 
            IFdtProject fdtProject, ILog4NetService log4NetService, IMessageBoxService messageBoxService, 
            IProjectActiveNodeService projectActiveNodeService)
            : base(dialogService)
        {
            _localizeService = localizeService;
            _projectService = projectService;
            _fdtProject = fdtProject;
            _loggingService = log4NetService;
            _messageBoxService = messageBoxService;
            _projectActiveNodeService = projectActiveNodeService;

            ValidDtmInfos = new ObservableCollection<IDtmInfo>();
            ReplaceDtmCommand = new SimpleCommand<object, object>(CanReplaceDtm, OnReplaceDtm);
            CancelCommand = new DelegateCommand(Close);
        }

        public override void Initialize(params object[] parameters)
        {
            // The title is set before the parameter checks, so it is set even when no candidates
            // are loaded.
            Title = _localizeService.GetLocalizedStringByKey(ResourceCategory.LocalizeResources, "ReplaceDtmSelectionDialog_Text_Title");

            // Exactly one parameter, an IList<IDtmInfo>, is expected. Any other count or type
            // leaves ValidDtmInfos empty.
            if (parameters.Count() != 1)
            {
                return;
            }
            var dtmInfos = parameters[0] as IList<IDtmInfo>;
            if (dtmInfos == null)
            {
                return;
            }

            ValidDtmInfos.AddRange(dtmInfos);
        }

        private bool CanReplaceDtm(object arg)
        {
            return (SelectedDtmInfo != null);
        }

        private void OnReplaceDtm(object obj)
        {
            // The active node's DTMID picks which DTM is replaced. The selected TypeInfo gives the
            // new type.
            var activeNode = _projectService.ActiveNode;
            try
            {
                _projectService.ReplaceDtm(activeNode.ListItem.DTMID, SelectedDtmInfo.TypeInfo);
            }
            catch (InvalidOperationException)
            {
                // Only InvalidOperationException is handled here. It returns without closing so
                // the user can try another entry, and other exceptions pass on to the caller.
                var msg = _localizeService.GetLocalizedStringByKey(ResourceCategory.LocalizeResources, "DeviceCommands_Text_ReplaceDtmFailed");
                _messageBoxService.Show(msg, MessageBoxButtons.OK);
                _loggingService.LogInfo(this, msg);
                return;
            }
            // The DTM is opened only to check that the replacement can be opened. The using block
            // disposes the proxy straight away.
            using (IDTMProxy dtmProxy = _projectActiveNodeService.OpenDtm(_projectService.ActiveNode.ListItem, true))
            {
                if (dtmProxy == null)
                {
                    string msg = _localizeService.GetLocalizedStringByKey(ResourceCategory.LocalizeResources, "DeviceCommands_Text_ReplaceDtmFailedOpenFailed");
                    _messageBoxService.Show(msg, MessageBoxButtons.OK);
                    _loggingService.LogInfo(this, msg);
                    return;
                }
            }
            // Reached only when both the replacement and the open check have succeeded.
            CloseDialog();
        }

        private void Close()
        {
            CloseDialog();
        }
    }
}
