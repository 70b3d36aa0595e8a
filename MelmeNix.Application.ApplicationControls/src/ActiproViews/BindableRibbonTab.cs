/*
 * Builds a ribbon tab's groups from a bindable collection of group view models and restyles the
 * tab from a resource key. Assigning RibbonTabGroups detaches the tab from the previous
 * collection, subscribes to the new one and adds a group for each item it already holds; later
 * changes reach AddTabGroup through OnTabGroupsCollectionChanged. AddTabGroup picks a creator by
 * the view model's Name, and a name no specialised creator recognises gets a generic group built
 * from its orientation groups. Setting CustomStyle looks up a Style under that key and applies it
 * only if it targets this tab type or a base of it.
 */
using System.Collections;
using System.Collections.Specialized;
using MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.View;
using System.Collections.ObjectModel;
using System.Windows;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Common;
using MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Device;
using MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews.Topology;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using Tab = ActiproSoftware.Windows.Controls.Ribbon.Controls.Tab;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    /// <summary>
    /// bindable wrapper round a ribbon tab
    /// </summary>
    public class BindableRibbonTab : Tab
    {
        #region Bindable Properties

        /// <summary>
        /// Defaults to null, so no groups exist until a collection is assigned; each assignment
        /// runs OnRibbonTabGroupsPropertyChanged, which is where controls get built.
        /// </summary>
        public static readonly DependencyProperty RibbonTabGroupsProperty = DependencyProperty.Register("RibbonTabGroups",
                                                typeof(ObservableCollection<RibbonGroupViewModel>),
                                                typeof(BindableRibbonTab),
                                                new FrameworkPropertyMetadata(null, OnRibbonTabGroupsPropertyChanged));

        /// <summary>
        /// Holds a resource key, not a Style; OnCustomStylePropertyChanged turns the key into a
        /// Style.
        /// </summary>
        public static readonly DependencyProperty CustomStyleProperty = DependencyProperty.Register("CustomStyle",
                                                typeof(string),
                                                typeof(BindableRibbonTab),
                                                new FrameworkPropertyMetadata(null, OnCustomStylePropertyChanged));

        #endregion

        #region Public Properties

        public ObservableCollection<RibbonGroupViewModel> RibbonTabGroups
        {
            get { return (ObservableCollection<RibbonGroupViewModel>)GetValue(RibbonTabGroupsProperty); }
            set { SetValue(RibbonTabGroupsProperty, value); }
        }

        public string CustomStyle
        {
            get { return (string)GetValue(CustomStyleProperty); }
            set { SetValue(CustomStyleProperty, value); }
        }

        #endregion

        #region Private Methods / Event Handlers

        /// <summary>
        /// A null old or new value skips that half. Unsubscribing from the old collection first
        /// stops its later changes from reaching this tab, and the new collection's existing items
        /// are added in enumeration order, so group order on the tab follows the collection order.
        /// </summary>
        private static void OnRibbonTabGroupsPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var bindableRibbonTab = source as BindableRibbonTab;
            if (bindableRibbonTab == null)
                return;

            // The pattern match also filters out null, so the first assignment over the null
            // default does nothing here.
            if (e.OldValue is ObservableCollection<RibbonGroupViewModel> oldCollection)
            {
                oldCollection.CollectionChanged -= bindableRibbonTab.OnTabGroupsCollectionChanged;

                foreach (var tabGroupViewModel in oldCollection)
                {
                    bindableRibbonTab.RemoveTabGroup(tabGroupViewModel);
                }
            }

            if (e.NewValue is ObservableCollection<RibbonGroupViewModel> newCollection)
            {
                newCollection.CollectionChanged += bindableRibbonTab.OnTabGroupsCollectionChanged;

                foreach (var tabGroupViewModel in newCollection)
                {
                    bindableRibbonTab.AddTabGroup(tabGroupViewModel);
                }
            }
        }

        /// <summary>
        /// Add, Remove, Replace and Reset are handled; Move changes the collection without
        /// touching the ribbon controls.
        /// </summary>
        private void OnTabGroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // If new groups are added, create new controls for them.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                HandleItemsAdded(e.NewItems);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                HandleItemRemoved(e.OldItems);
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace || e.Action == NotifyCollectionChangedAction.Reset)
            {
                // RemoveTabGroup leaves a group's controls on the tab, so the groups are rebuilt
                // from the collection.
                Items.Clear();
                // The sender is the collection that raised the event, so after Items.Clear every
                // group is rebuilt from its full current contents. If the sender is not an IList,
                // HandleItemsAdded gets null and returns, which leaves the tab empty.
                HandleItemsAdded(sender as IList);
            }
        }

        /// <summary>
        /// A null list returns without change, and items that are not RibbonGroupViewModel are
        /// skipped, so mixed lists are tolerated.
        /// </summary>
        private void HandleItemsAdded(IList newItems)
        {
            if (newItems == null)
                return;

            foreach (var item in newItems)
            {
                if (item is RibbonGroupViewModel ribbonGroupViewModel)
                    AddTabGroup(ribbonGroupViewModel);
            }
        }

        /// <summary>
        /// Unlike HandleItemsAdded there is no null check here; for a Remove raised by
        /// ObservableCollection, OldItems holds the removed item.
        /// </summary>
        private void HandleItemRemoved(IList oldItems)
        {
            foreach (var item in oldItems)
            {
                if (item is RibbonGroupViewModel ribbonGroupViewModel)
                    RemoveTabGroup(ribbonGroupViewModel);
            }
        }

        /// <summary>
        /// The name checks run in a fixed order and the first creator that claims a name wins. A
        /// name none of the four recognises falls through to CreateCustomGroup.
        /// </summary>
        private void AddTabGroup(RibbonGroupViewModel tabGroupViewModel)
        {
            if (CommonRibbonGroupCreator.IsCommonGroup(tabGroupViewModel.Name))
                CommonRibbonGroupCreator.CreateGroup(this, tabGroupViewModel);
            else if (DeviceRibbonGroupCreator.IsDeviceGroup(tabGroupViewModel.Name))
                DeviceRibbonGroupCreator.CreateGroup(this, tabGroupViewModel);
            else if (TopologyRibbonGroupCreator.IsTopologyGroup(tabGroupViewModel.Name))
                TopologyRibbonGroupCreator.CreateGroup(this, tabGroupViewModel);
            else if (ViewRibbonGroupCreator.IsViewGroup(tabGroupViewModel.Name))
                ViewRibbonGroupCreator.CreateGroup(this, tabGroupViewModel);
            else
                BindableRibbonTab.CreateCustomGroup(this, tabGroupViewModel);
        }

        /// <summary>
        /// Builds the group in a fixed order: an optional size variant, then one stack panel per
        /// orientation group, then the group items are handed over, and finally the group is
        /// appended to the end of the tab's Items.
        /// </summary>
        private static void CreateCustomGroup(BindableRibbonTab targetTab, RibbonGroupViewModel tabGroupViewModel)
        {
            var ribbonGroup = RibbonGroupCreator.CreateBindableRibbonGroup(tabGroupViewModel);

            // Only a positive priority adds a variant; for example, Priority 20 adds
            // GroupVariant(20, VariantSize.Priority0), while 0 or a negative value adds none.
            if (tabGroupViewModel.Priority > 0)
            {
                var groupVariant = new GroupVariant(tabGroupViewModel.Priority, VariantSize.Priority0);
                ribbonGroup.Variants.Add(groupVariant);
            }

            BindableRibbonTab.CreateOrientationGroups(ref ribbonGroup, tabGroupViewModel);

            ribbonGroup.RibbonGroupItems = tabGroupViewModel.GroupItems;

            targetTab.Items.Add(ribbonGroup);
        }

        /// <summary>
        /// Adds one stack panel per orientation group, in list order. A separator goes before a
        /// panel whose group sets SeparatorWithPrevious, unless it is the first, so the group never
        /// starts with a separator; for example, flags false, true, true give panel, separator,
        /// panel, separator, panel.
        /// </summary>
        private static void CreateOrientationGroups(ref BindableRibbonGroup ribbonGroup, RibbonGroupViewModel tabGroupViewModel)
        {
            var tabGroupsCount = tabGroupViewModel.OrientationGroups.Count;

            for (int i = 0; i < tabGroupsCount; i++)
            {
                var orientationGroup = tabGroupViewModel.OrientationGroups[i];
                bool isFirstItem = i == 0;
                if (orientationGroup.SeparatorWithPrevious && !isFirstItem)
                {
                    var separator = new Separator();
                    ribbonGroup.Items.Add(separator);
                }
                var orientation = orientationGroup.Orientation.ToStackPanelVariantBehavior();
                // The orientation group's Id becomes the panel's identifier, and its Orientation
                // is converted to the stack panel variant behaviour.
                var stackPanel = StackPanelCreator.Create(orientationGroup.Id, orientation, "TouchRibbonStackPanel");
                // Binding for the custom style of the devices stack panel.
                BindingCreator.SetupBinding(stackPanel, BindableStackPanel.CustomStyleProperty, orientationGroup, "CustomStyle");
                ribbonGroup.Items.Add(stackPanel);
            }
        }

        private void RemoveTabGroup(RibbonGroupViewModel tabGroupViewModel)
        {
        }

        /// <summary>
        /// The style key is resolved through TryFindResource from this tab's resource scope; a key
        /// not found there changes nothing.
        /// </summary>
        private static void OnCustomStylePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            // A null or non-string value, including clearing the property, leaves the current
            // style in place.
            if (!(eventArgs.NewValue is string newStyleKey))
                return;

            if (!(source is BindableRibbonTab bindableRibbonTab))
                return;

            // The lookup must yield a Style; a missing key or another resource type under that key
            // is ignored.
            if (!(bindableRibbonTab.TryFindResource(newStyleKey) is Style newStyle))
                return;

            var styleTargetType = newStyle.TargetType;
            var expectedStyleTargetType = typeof(BindableRibbonTab);
            // Accepts a style whose TargetType is BindableRibbonTab itself or any base class, such
            // as Tab. A style that targets an unrelated control type is rejected and the tab keeps
            // its current style.
            if (styleTargetType != expectedStyleTargetType && !expectedStyleTargetType.IsSubclassOf(styleTargetType))
            {
                return;
            }

            bindableRibbonTab.Style = newStyle;
        }

        #endregion
    }
}
