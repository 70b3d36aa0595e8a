/*
 * A dialog window exported as IProgressBarWindow, with a new instance for each import, that
 * exposes its cancel button to callers.
 */
namespace MelmeNix.Application.ApplicationViews.View
{
    using System.ComponentModel.Composition;

    using MelmeNix.Application.ApplicationViews.ServiceInterface;
    using MelmeNix.Application.Infrastructure.Dialog;

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(IProgressBarWindow))]
    public partial class ProgressBarWindow : DialogWindow, IProgressBarWindow
    {
        public ProgressBarWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the button that cancels the running operation.
        /// </summary>
        public System.Windows.Controls.Button CloseButton
        {
            // Returns the CancelButton element from the markup, so callers can attach their own
            // cancel handling.
            get { return this.CancelButton; }
        }
    }
}
