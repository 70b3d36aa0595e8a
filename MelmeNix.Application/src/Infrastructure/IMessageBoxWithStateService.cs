namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// IsOpen reports whether the message box is showing, so callers can skip opening a second one.
    /// </summary>
    public interface IMessageBoxWithStateService
    {
        bool IsOpen { get; set; }

        /// <summary>
        /// Shows MessageBoxWindow with specified button and icon.
        /// </summary>
        /// <param name="message">Message object.</param>
        /// <param name="messageBoxButtons">The type of buttons displayed in dialog.</param>
        /// <param name="messageBoxIcon">The type of icon displayed in dialog.</param>
        void Show(string message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon);
    }
}
