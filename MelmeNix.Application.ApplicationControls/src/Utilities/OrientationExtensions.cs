/*
 * Maps how a ribbon group's children are arranged to a stack panel item variant behavior: Vertical
 * gives LargeBeforeMedium and Horizontal gives MediumOfBoth.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

namespace MelmeNix.Application.ApplicationControls.Ribbon.Utilities
{
    static class OrientationExtensions
    {
        public static StackPanelItemVariantBehavior ToStackPanelVariantBehavior(this GroupChildrenOrientation orientation)
        {
            switch (orientation)
            {
                case GroupChildrenOrientation.Vertical:
                    return StackPanelItemVariantBehavior.LargeBeforeMedium;
                case GroupChildrenOrientation.Horizontal:
                    return StackPanelItemVariantBehavior.MediumOfBoth;
                // Any other enum value, including an integer cast to the enum, falls back to the
                // vertical behavior.
                default:
                    return StackPanelItemVariantBehavior.LargeBeforeMedium;
            }
        }
    }
}
