/*
 * Fills CommChannelSelectionArgs with the communication channels to scan on the project node.
 * Without a node it cancels. With exactly one channel it takes that channel without asking.
 * Otherwise it shows the channel selection dialog and copies the chosen entries, and cancels if
 * the dialog is not confirmed or nothing was chosen. The DTM proxy stays open for the whole step
 * and is disposed at the end.
 */
using System;
using System.Collections;
using System.ComponentModel.Composition;
using System.Linq;
using MelmeNix.Application.Base.Infrastructure;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using CommonServiceLocator;

namespace MelmeNix.Application.Scanning.Actions
{
    /// <summary>
    /// Asks which channels of the active node to scan. A node with one channel needs no question.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SelectChannelAction : BaseAction
    {
        private readonly ScanService _scanService;
        private readonly IDialogService _dialogService;

        [ImportingConstructor]
        public SelectChannelAction(ScanService scanService, IDialogService dialogService)
            : base(ServiceLocator.Current.GetInstance<IUserAccountService>())
        {
            _scanService = scanService;
            _dialogService = dialogService;
            Operation = UserAccountOperationEnum.DTMConnect;
        }

        public override void Execute(EventArgs eventArgs)
        {
            var args = (CommChannelSelectionArgs)eventArgs;
            var projectNode = _scanService.GetProjectNode();
            if (projectNode == null)
            {
                args.Cancelled = true;
                return;
            }

            using (var dtmProxy = OpenDTMProxy(projectNode))
            {
                var channels = dtmProxy.CommChannelInfos.ToList();
                // Only a count of exactly one skips the question; a node with zero channels still
                // goes on to the dialog.
                if (channels.Count == 1)
                {
                    args.CommChannels.Add(channels[0].Id);
                    return;
                }

                // The view model fills this list, and its entries are added to CommChannels
                // unchanged.
                var selected = new ArrayList();
                var channelSelectionDialogViewModel = ServiceLocator.Current.GetInstance<IDialogViewModel>("ChannelSelectionDialog");
                channelSelectionDialogViewModel.Initialize(channels, selected);
                _dialogService.ShowDialog(channelSelectionDialogViewModel);
                // DialogResult is nullable, so a dialog closed without an answer (null) counts as
                // a cancel, the same as false.
                if (channelSelectionDialogViewModel.DialogResult == true && selected.Count > 0)
                {
                    args.CommChannels.AddRange(selected);
                }
                else
                {
                    args.Cancelled = true;
                }
            }
        }
    }
}
