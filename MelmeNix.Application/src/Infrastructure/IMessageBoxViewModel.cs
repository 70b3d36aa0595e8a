using MelmeNix.Application.Infrastructure;
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// View model for message box.
    /// </summary>
    public interface IMessageBoxViewModel : IDialogViewModel
    {
        /// <summary>
        /// Initialize message box
        /// </summary>
        /// <param name="suppressAction">Method to execute when closing message box.</param>
        /// <param name="suppressCheckBoxContent">The content of the Check box in message box.</param>
        void InitializeWithSuppressStyle(Action<bool?> suppressAction, string suppressCheckBoxContent);

        /// <summary>
        /// Gets or sets a value indicating whether to show the copy to clipboard button.
        /// </summary>
        Visibility CopyToClipboardButtonVisibility { get; set; }
    }
}
