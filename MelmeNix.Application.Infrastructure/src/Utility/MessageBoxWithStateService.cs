/*
 * Shows a message box asynchronously on the UI thread and exposes IsOpen, which stays true from
 * the call to Show until the message box service's Show has returned.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;

namespace MelmeNix.Application.Infrastructure.Utility
{
    [Export(typeof(IMessageBoxWithStateService))]
    public class MessageBoxWithStateService : IMessageBoxWithStateService
    {
        private readonly IMessageBoxService _messageBoxService;
        private readonly IMarshal _marshal;

        public bool IsOpen { get; set; }

        [ImportingConstructor]
        public MessageBoxWithStateService(IMessageBoxService messageBoxService, IMarshal marshal)
        {
            _messageBoxService = messageBoxService;
            _marshal = marshal;
        }

        public void Show(string message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon)
        {
            // Set before queuing, so a caller polling IsOpen right after Show sees true even
            // though the box has not appeared yet.
            IsOpen = true;
            _marshal.AsyncToUiThread(
                delegate
                {
                    _messageBoxService.Show(message, messageBoxButtons, messageBoxIcon, DefaultButton.Button1);
                    // Runs on the UI thread once _messageBoxService.Show returns. Without an
                    // Application, the whole delegate runs inline, so IsOpen is already false when
                    // Show returns.
                    IsOpen = false;
                },
                DispatcherPriority.Normal);
        }
    }
}
