/*
 * Builds a touch-styled ribbon button from an item view model. It places the button in the stack
 * panel named by the item's orientation group, falling back to a "Default" panel and then to the
 * group itself.
 */
using System.Windows.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    internal class PluginButtonsCreator
    {
        /// <summary>
        /// Only RibbonButtonViewModel items produce a button; any other item type returns and
        /// leaves the group unchanged.
        /// </summary>
        public static void CreateButton(BindableRibbonGroup tabGroup, RibbonGroupItemViewModel tabGroupItemViewModel)
        {
            if (!(tabGroupItemViewModel is RibbonButtonViewModel ribbonButtonViewModel))
            {
                return;
            }

            var ribbonButton = RibbonButtonCreator.CreateButton(ribbonButtonViewModel, "TouchRibbonButton");
            
            //find the correct stack --> UIRibbonOrientationGroupId
            var stackPanel = StackPanelFinder.Find(tabGroup, ribbonButtonViewModel.OrientationGroupId);
            // When no panel matches the id, the lookup is retried with "Default". If that also
            // fails, the button goes straight into the group's Items.
            if (stackPanel == null)
            {
                stackPanel = StackPanelFinder.Find(tabGroup, "Default");
            }

            //add button to the panel (or directly to group if no panel was found)
            if (stackPanel == null)
            {
                tabGroup.Items.Add(ribbonButton);
            }
            else
            {
                stackPanel.Children.Add(ribbonButton);
            }
        }
    }
}
