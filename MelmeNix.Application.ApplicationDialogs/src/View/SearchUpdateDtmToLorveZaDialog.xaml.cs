/*
 * Code-behind for a DialogWindow whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
namespace MelmeNix.Application.ApplicationDialogs.View
{
    using System.Windows;
    using Infrastructure.Dialog;

    public partial class SearchUpdateDtmToLorveZaDialog : DialogWindow
    {
        public SearchUpdateDtmToLorveZaDialog()
        {
            InitializeComponent();
        }
    }
}
