/*
 * Creates a BindableStackPanel with the given name and item variant behavior, styled through a
 * run-time reference to the resource key passed in.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    internal class StackPanelCreator
    {
        public static StackPanel Create(string name, StackPanelItemVariantBehavior itemVariantBehavior, string defaultStackPanelStyle)
        {
            var stackPanel = new BindableStackPanel
            {
                Name = name,
                ItemVariantBehavior = itemVariantBehavior
            };

            // The key is resolved at run time, so the panel follows later changes to that
            // resource.
            stackPanel.SetResourceReference(BindableStackPanel.StyleProperty, defaultStackPanelStyle);

            return stackPanel;
        }
    }
}
