/*
 * Builds BindableRibbonGroup controls from group view models, with the default group style and
 * with label, visibility, icons and custom style bound one way. The three-argument overload builds
 * the same group and then adds two resize variants whose priorities the caller supplies.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using System.Windows;
using System.Windows.Data;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    internal class RibbonGroupCreator
    {
        public static BindableRibbonGroup CreateBindableRibbonGroup(RibbonGroupViewModel tabGroupViewModel, int firstGroupVariantPriority, int secondGroupVariantPriority)
        {
            var ribbonBindableGroup = CreateBindableRibbonGroup(tabGroupViewModel);
            // Variants are added in order: Medium first with the first priority, then Collapsed
            // with the second. Both priorities come straight from the caller and are not checked
            // here.
            var firstGroupVariant = new GroupVariant(firstGroupVariantPriority, VariantSize.Medium);
            ribbonBindableGroup.Variants.Add(firstGroupVariant);

            var secondGroupVariant = new GroupVariant(secondGroupVariantPriority, VariantSize.Collapsed);
            ribbonBindableGroup.Variants.Add(secondGroupVariant);

            return ribbonBindableGroup;
        }

        public static BindableRibbonGroup CreateBindableRibbonGroup(RibbonGroupViewModel tabGroupViewModel)
        {
            // No items are set here; the group gets its controls only once its RibbonGroupItems
            // property is assigned.
            var ribbonBindableGroup = new BindableRibbonGroup() { Name = tabGroupViewModel.Name };
            // This is a run-time reference to the "DefaultRibbonGroupStyle" key. The CustomStyle
            // binding below may later swap in another style through the group's own change
            // callback.
            ribbonBindableGroup.SetResourceReference(Group.StyleProperty, "DefaultRibbonGroupStyle");
            ribbonBindableGroup.SetupBinding(BindableRibbonGroup.LabelProperty, tabGroupViewModel, nameof(tabGroupViewModel.Label), BindingMode.OneWay);
            ribbonBindableGroup.SetupVisibilityBinding(tabGroupViewModel);
            ribbonBindableGroup.SetupBinding(BindableRibbonGroup.ImageSourceLargeProperty, tabGroupViewModel, nameof(tabGroupViewModel.LargeIcon), BindingMode.OneWay);
            ribbonBindableGroup.SetupBinding(BindableRibbonGroup.ImageSourceSmallProperty, tabGroupViewModel, nameof(tabGroupViewModel.SmallIcon), BindingMode.OneWay);
            ribbonBindableGroup.SetupBinding(BindableRibbonGroup.CustomStyleProperty, tabGroupViewModel, nameof(tabGroupViewModel.CustomStyle), BindingMode.OneWay);

            return ribbonBindableGroup;
        }
    }
}
