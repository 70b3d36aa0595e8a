/*
 * Code-behind for the inline progress bar user control; the constructor only loads its XAML
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using MelmeNix.Application.Infrastructure.ViewModel;
using MelmeNix.Application.Infrastructure.Utility;

namespace MelmeNix.Application.Infrastructure.View
{
    public partial class InlineProgressBar : UserControl
    {
        public InlineProgressBar()
        {
            InitializeComponent();
        }
    }
}
