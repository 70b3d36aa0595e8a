namespace MelmeNix.Application.ApplicationViews.View
{
    using System.ComponentModel.Composition;

    using MelmeNix.Application.ApplicationViews.ServiceInterface;
    using MelmeNix.Application.Infrastructure.Dialog;

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(IProgressBarWindow))]
    public partial class ProgressBarWindow : DialogWindow, IProgressBarWindow
    {
        /// <summary>
        /// Created anew for every import because the part is NonShared.
        /// </summary>
        public ProgressBarWindow()
        {
            this.InitializeComponent();
        }
    }
}
