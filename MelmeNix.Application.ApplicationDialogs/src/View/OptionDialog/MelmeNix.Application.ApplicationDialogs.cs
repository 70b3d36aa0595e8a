using System.Windows;
using System.Windows.Controls;
using MelmeNix.Application.ApplicationDialogs.ViewModel.OptionDialog;

namespace MelmeNix.Application.ApplicationDialogs.View.OptionDialog
{
    /// <summary>
    /// This class has the data template selector for option dialog list.
    /// </summary>
    public class OptionListItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the normal tab item data template.
        /// </summary>
        /// <value>
        /// The normal tab item data template.
        /// </value>
        public DataTemplate NormalTabItemDataTemplate { get; set; }


        /// <summary>
        /// Gets or sets the security tab item data template.
        /// </summary>
        /// <value>
        /// The security tab item data template.
        /// </value>
        public DataTemplate SecurityTabItemDataTemplate { get; set; }


        /// <summary>
        /// When overridden in a derived class, returns a
        /// <see cref="T:System.Windows.DataTemplate"/> based on custom logic.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The element to which the template will be applied.</param>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.DataTemplate"/> or null. 
        /// The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only user-account items get the security page. A type derived from
            // UserAccountManagementViewModel also matches, because "is" accepts subclasses.
            if (item is UserAccountManagementViewModel)
            {
                return SecurityTabItemDataTemplate;
            }

            // Every other item falls through to here, including a null item, so each option page
            // other than user accounts uses the normal template.
            return NormalTabItemDataTemplate;
        }
    }

    /// <summary>
    /// This UserControl encapsulates the Normal settings content.
    /// </summary>
    public partial class GeneralOptionView : UserControl
    {
        public GeneralOptionView()
        {
            // This builds the named panels and check boxes from the XAML, so code that touches
            // those fields must run after this call.
            InitializeComponent();
        }
    }

    /// <summary>
    /// This UserControl encapsulates the Pdf report content.
    /// </summary>
    public partial class PdfReportSettingsView : UserControl
    {
        public PdfReportSettingsView()
        {
            // This creates the header, footer, icon and content check boxes declared in the XAML.
            // They are not available before this call returns.
            InitializeComponent();
        }
    }
}
