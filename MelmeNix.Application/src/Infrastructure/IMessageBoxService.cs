using System;
using System.Linq;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Message box overloads. Each returns the button the user chose.
    /// </summary>
    public interface IMessageBoxService
    {
        MessageBoxResult Show(string message);

        MessageBoxResult Show(string message, MessageBoxButtons messageBoxButtons);

        MessageBoxResult Show(string message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon);

        /// <summary>
        /// messageKey sits beside the message text and serves as a key for that message.
        /// </summary>
        MessageBoxResult Show(String message, String messageKey, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon);

        MessageBoxResult Show(string message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, DefaultButton defaultButton);

        MessageBoxResult Show(string message, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, DefaultButton defaultButton);

        MessageBoxResult Show(string message, string messageKey, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, DefaultButton defaultButton);

        /// <summary>
        /// Show message with Dtm marked.
        /// </summary>
        /// <remarks>This method is introduced for OEM-333. Use this method for the messages from DTM.</remarks>
        /// <param name="dtmId">Dtm-Id.</param>
        /// <param name="message">Message object.</param>
        /// <param name="messageBoxButtons">The type of buttons displayed in dialog.</param>
        /// <param name="messageBoxIcon">The type of icon displayed in dialog.</param>
        /// <returns>The user's selected button.</returns>
        MessageBoxResult ShowDtmMessage(string dtmId, string message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon);

        /// <summary>
        /// Show message with Dtm marked.
        /// </summary>
        /// <remarks>This method is introduced for OEM-333. Use this method for the messages from DTM.</remarks>
        /// <param name="dtmId">Dtm-Id.</param>
        /// <param name="message">Message object.</param>
        /// <param name="caption">The caption displayed in dialog.</param>
        /// <param name="messageBoxButtons">The type of buttons displayed in dialog.</param>
        /// <param name="messageBoxIcon">The type of icon displayed in dialog.</param>
        /// <param name="defaultButton">Specify which one of the buttons displayed in the dialog is default focused.</param>
        /// <returns>The user's selected button.</returns>
        MessageBoxResult ShowDtmMessage(string dtmId, string message, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, DefaultButton defaultButton);

        /// <summary>
        /// Shows message box with check box to suppress last operation.
        /// </summary>
        /// <param name="message">Message object.</param>
        /// <param name="suppressAction">Action to suppress last operation if checked.</param>
        /// <param name="suppressMessage">Message for suppress action.</param>
        /// <param name="messageBoxButtons">The type of buttons displayed in dialog.</param>
        /// <param name="messageBoxIcon">The type of icon displayed in dialog.</param>
        /// <remarks>Introduced for OEM-602.</remarks>
        /// <returns>The user's selected button.</returns>
        MessageBoxResult ShowMessageWithSuppressFunction(string message, Action<bool?> suppressAction, string suppressMessage, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon);
    }
}
