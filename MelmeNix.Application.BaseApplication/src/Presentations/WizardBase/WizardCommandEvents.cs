using System;
using System.Windows.Forms;

namespace MelmeNix.Application.Presentations.WizardBase
{
    /// <summary>
    /// Custom covers wizard commands other than the four standard navigation buttons.
    /// </summary>
    public enum WizardCommandType { Next, Back, Cancel, Finish, Custom };

    /// <summary>
    /// Lifecycle of a wizard run; Canceling is the transitional state between a cancel request and
    /// Canceled.
    /// </summary>
    public enum WizardState { Normal, Idle, Welcome, Preparing, Working, Canceling, Canceled, Finished };

    /// <summary>
    /// Wizard button abstraction backed by a Windows Forms control; this is separate from the WPF
    /// ICommand interface.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ICommand"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ICommand"/> is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        bool Visible { get; set; }

        /// <summary>
        /// Renames the command.
        /// </summary>
        /// <param name="newName">The new name.</param>
        void ReName(string newName);

        /// <summary>
        /// Adds the event handler.
        /// </summary>
        /// <param name="e">The e.</param>
        void AddEventHandler(EventHandler e);

        /// <summary>
        /// Removes the event handler.
        /// </summary>
        /// <param name="e">The e.</param>
        void RemoveEventHandler(EventHandler e);

        /// <summary>
        /// Executes this instance.
        /// </summary>
        void Execute();

        /// <summary>
        /// Gets the command control.
        /// </summary>
        /// <returns></returns>
        Control GetCommandControl();
    }

    /// <summary>
    /// Represents the method that will handle a PageLeavedEvent.
    /// </summary>
    public delegate void PageLeavedEventHandler(object sender, PageLeavedEventArgs e);
}
