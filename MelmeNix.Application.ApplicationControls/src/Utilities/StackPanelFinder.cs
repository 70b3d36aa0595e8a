/*
 * Finds the first BindableStackPanel among a ribbon group's items whose Name equals the given name
 * exactly, or returns null when none matches. Items of other types are skipped.
 */
using System.Linq;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews;

namespace MelmeNix.Application.ApplicationControls.Ribbon.Utilities
{
    class StackPanelFinder
    {
        public static StackPanel Find(BindableRibbonGroup ribbonGroup, string stackPanelName)
        {
            return ribbonGroup
                .Items
                .OfType<BindableStackPanel>()
                .ToList()
                .FirstOrDefault(item => item.Name == stackPanelName);
        }
    }
}
