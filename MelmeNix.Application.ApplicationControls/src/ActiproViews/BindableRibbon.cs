/*
 * Keeps an Actipro ribbon's tabs in step with an observable collection of tab view models. When
 * RibbonTabItemsSource is assigned, the ribbon unsubscribes from the previous collection,
 * subscribes to the new one and builds a BindableRibbonTab for every item already in it. After
 * that, CollectionChanged events add tabs for new items and rebuild all bindable tabs on Reset.
 * AddTab creates each tab, binds its label, visibility and custom style to the view model, and
 * hands over the view model's groups. CustomStyle names a style resource that is applied to the
 * ribbon only when the style's target type fits.
 */
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Data;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    public class BindableRibbon : ActiproSoftware.Windows.Controls.Ribbon.Ribbon
    {
        /// <summary>
        /// The change callback runs whenever the whole collection is replaced, not only when its
        /// contents change, so the event subscription and the tabs are rewired.
        /// </summary>
        public static readonly DependencyProperty RibbonTabItemsSourceProperty = DependencyProperty.Register(
            "RibbonTabItemsSource",
            typeof(ObservableCollection<RibbonTabViewModel>),
            typeof(BindableRibbon),
            new FrameworkPropertyMetadata(
                 default(ObservableCollection<RibbonTabViewModel>),
                 OnRibbonTabItemsSourcePropertyChanged));

        public static readonly DependencyProperty CustomStyleProperty = DependencyProperty.Register(
            "CustomStyle",
            typeof(string),
            typeof(BindableRibbon),
            new FrameworkPropertyMetadata(
                 default(string),
                 OnCustomStylePropertyChanged));

        public ObservableCollection<RibbonTabViewModel> RibbonTabItemsSource
        {
            get { return (ObservableCollection<RibbonTabViewModel>)GetValue(RibbonTabItemsSourceProperty); }
            set { SetValue(RibbonTabItemsSourceProperty, value); }
        }

        public string CustomStyle
        {
            get { return (string)GetValue(CustomStyleProperty); }
            set { SetValue(CustomStyleProperty, value); }
        }

        private static void OnRibbonTabItemsSourcePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var bindableRibbon = source as BindableRibbon;
            if (bindableRibbon == null)
            {
                return;
            }

            // Unsubscribing first stops the old collection from adding tabs to this ribbon after
            // it has been replaced.
            var oldObservableCollection = e.OldValue as ObservableCollection<RibbonTabViewModel>;
            if (oldObservableCollection != null)
            {
                oldObservableCollection.CollectionChanged -= bindableRibbon.OnTabItemsSourceCollectionChanged;

                foreach (var item in oldObservableCollection)
                {
                    bindableRibbon.RemoveTab(item);
                }
            }

            var newObservableCollection = e.NewValue as ObservableCollection<RibbonTabViewModel>;
            if (newObservableCollection != null)
            {
                // The subscription is made before the loop. Items already in the collection raise
                // no event, so they are added here in collection order. A null new value leaves
                // the ribbon with no subscription.
                newObservableCollection.CollectionChanged += bindableRibbon.OnTabItemsSourceCollectionChanged;

                foreach (var item in newObservableCollection)
                {
                    bindableRibbon.AddTab(item);
                }
            }
        }

        /// <summary>
        /// Add, Remove and Reset are handled; Replace and Move change nothing on the ribbon.
        /// </summary>
        private void OnTabItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Added items are always appended to the end of Tabs and e.NewStartingIndex is not
            // read, so an item inserted mid-collection still becomes the last tab.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                HandleNewItemsAdded(e.NewItems);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                HandleOldItemRemoved(e.OldItems);
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // The loop runs backward so that RemoveAt never shifts an index not yet visited,
                // and only BindableRibbonTab instances are removed. For example, Tabs [A bindable,
                // X, B bindable] is walked as i=2 (remove B), i=1 (keep X), i=0 (remove A),
                // leaving [X].
                for (int i = Tabs.Count - 1; i >= 0; i--)
                {
                    if (Tabs[i] is BindableRibbonTab)
                    {
                        Tabs.RemoveAt(i);
                    }
                }

                // A Reset carries no NewItems, so the sender, which is the collection itself, is
                // read in full to rebuild the tabs.
                HandleNewItemsAdded(sender as IList);
            }

        }

        private void HandleNewItemsAdded(IList newItems)
        {
            if (newItems == null)
            {
                return;
            }

            foreach (var newItem in newItems)
            {
                var tabViewModel = newItem as RibbonTabViewModel;
                if (tabViewModel != null)
                {
                    AddTab(tabViewModel);
                }
            }
        }

        private void HandleOldItemRemoved(IList oldItems)
        {
            foreach (var oldItem in oldItems)
            {
                var tabViewModel = oldItem as RibbonTabViewModel;
                if (tabViewModel != null)
                {
                    RemoveTab(tabViewModel);
                }
            }
        }

        private void AddTab(RibbonTabViewModel tabViewModel)
        {
            // Tag gets the label's value at creation time and does not follow later changes,
            // unlike LabelProperty, which is bound one way on the next line.
            var newRibbonTab = new BindableRibbonTab { Name = tabViewModel.Name, Tag = tabViewModel.Label };
            newRibbonTab.SetupBinding(BindableRibbonTab.LabelProperty, tabViewModel, nameof(tabViewModel.Label), BindingMode.OneWay);
            newRibbonTab.SetupVisibilityBinding(tabViewModel);

            newRibbonTab.SetValue(AutomationProperties.AutomationIdProperty, tabViewModel.AutomationId);
            newRibbonTab.KeyTipAccessText = tabViewModel.KeyAccessTip;
            newRibbonTab.UseLayoutRounding = true;
            newRibbonTab.SetResourceReference(StyleProperty, "DefaultRibbonTabStyle");
            newRibbonTab.SetupBinding(BindableRibbonTab.CustomStyleProperty, tabViewModel, nameof(tabViewModel.CustomStyle), BindingMode.OneWay);

            // Only a tab whose view model Name is exactly "VIEW" (case-sensitive) gets the fixed
            // width of 66.
            if (tabViewModel.Name == "VIEW")
            {
                newRibbonTab.Width = 66;
                VerticalAlignment = VerticalAlignment.Top;
            }

            // This is a plain assignment, so the tab receives the Groups object present now; a
            // later replacement of that property on the view model is not followed.
            newRibbonTab.RibbonTabGroups = tabViewModel.Groups;

            Tabs.Add(newRibbonTab);
        }

        private void RemoveTab(RibbonTabViewModel tabViewModel)
        {
        }

        /// <summary>
        /// A null key, or one that exists nowhere, is ignored and the current style stays.
        /// </summary>
        private static void OnCustomStylePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var styleKey = e.NewValue as string;
            if (styleKey == null)
            {
                return;
            }

            var bindableRibbon = source as BindableRibbon;
            if (bindableRibbon == null)
            {
                return;
            }

            // The as-cast makes a resource that exists under this key but is not a Style behave
            // the same as a missing one.
            var findedStyle = bindableRibbon.TryFindResource(styleKey) as Style;
            if (findedStyle == null)
            {
                return;
            }

            var customStyleType = findedStyle.TargetType;
            var superType = typeof(BindableRibbon);

            // The style is accepted when it targets BindableRibbon itself or any base class of it.
            // For example, a style targeting Actipro's Ribbon passes because BindableRibbon
            // derives from it, while one targeting Button is ignored.
            if (customStyleType != superType && !superType.IsSubclassOf(customStyleType))
            {
                return;
            }

            bindableRibbon.Style = findedStyle;
        }
    }
}
