/*
 * Fills an Actipro ribbon group with controls generated from an observable collection of group
 * item view models. When RibbonGroupItems is assigned, the group detaches from the old collection,
 * attaches to the new one and creates a control for each item already present. Later Add and
 * Remove events are forwarded item by item. AddGroupItem picks a creator by name: names recognised
 * by BuildInButtonsCreator go to it and all others to PluginButtonsCreator, and both receive this
 * group. CustomStyle applies a named style resource when its target type fits the group.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using MelmeNix.Application.ApplicationControls.Ribbon.Utilities;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Automation;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    public class BindableRibbonGroup : Group
    {
        /// <summary>
        /// The change callback rewires the CollectionChanged subscription whenever the whole
        /// collection is swapped, not only when its contents change.
        /// </summary>
        public static readonly DependencyProperty RibbonGroupItemsProperty = DependencyProperty.Register(
            "RibbonGroupItems",
            typeof(ObservableCollection<RibbonGroupItemViewModel>),
            typeof(BindableRibbonGroup),
            new FrameworkPropertyMetadata(
                 default(ObservableCollection<RibbonGroupItemViewModel>),
                 OnRibbonGroupItemsPropertyChanged));

        public static readonly DependencyProperty CustomStyleProperty = DependencyProperty.Register(
            "CustomStyle",
            typeof(string),
            typeof(BindableRibbonGroup),
            new FrameworkPropertyMetadata(
                 default(string),
                 OnCustomStylePropertyChanged));

        public ObservableCollection<RibbonGroupItemViewModel> RibbonGroupItems
        {
            get { return (ObservableCollection<RibbonGroupItemViewModel>)GetValue(RibbonGroupItemsProperty); }
            set { SetValue(RibbonGroupItemsProperty, value); }
        }

        public string CustomStyle
        {
            get { return (string)GetValue(CustomStyleProperty); }
            set { SetValue(CustomStyleProperty, value); }
        }

        private static void OnRibbonGroupItemsPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var bindableRibbonGroup = source as BindableRibbonGroup;
            if (bindableRibbonGroup == null)
            {
                return;
            }

            var oldObservableCollection = e.OldValue as ObservableCollection<RibbonGroupItemViewModel>;
            if (oldObservableCollection != null)
            {
                oldObservableCollection.CollectionChanged -= bindableRibbonGroup.OnRibbonGroupItemsCollectionChanged;

                foreach (var item in oldObservableCollection)
                {
                    // Detaching first keeps the replaced collection from still creating controls
                    // in this group.
                    bindableRibbonGroup.RemoveGroupItem(item);
                }
            }

            var newObservableCollection = e.NewValue as ObservableCollection<RibbonGroupItemViewModel>;
            if (newObservableCollection != null)
            {
                // Items already in the collection raise no Add event, so they are created here in
                // order. A null new value leaves no subscription.
                newObservableCollection.CollectionChanged += bindableRibbonGroup.OnRibbonGroupItemsCollectionChanged;

                foreach (var item in newObservableCollection)
                {
                    bindableRibbonGroup.AddGroupItem(item);
                }
            }
        }

        private void OnRibbonGroupItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are acted on; Reset, Replace and Move events pass through
            // without touching the group's controls.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                HandleItemsAdded(e.NewItems);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                HandleItemRemoved(e.OldItems);
            }
        }

        private void HandleItemsAdded(IList newItems)
        {
            if (newItems == null)
            {
                return;
            }

            foreach (var newItem in newItems)
            {
                // Entries that are not a RibbonGroupItemViewModel are skipped without error.
                var tabGroupItemViewModel = newItem as RibbonGroupItemViewModel;
                if (tabGroupItemViewModel != null)
                {
                    AddGroupItem(tabGroupItemViewModel);
                }
            }
        }

        private void HandleItemRemoved(IList oldItems)
        {
            if (oldItems == null)
            {
                return;
            }

            foreach (var oldItem in oldItems)
            {
                var tabGroupItemViewModel = oldItem as RibbonGroupItemViewModel;
                if (tabGroupItemViewModel != null)
                {
                    RemoveGroupItem(tabGroupItemViewModel);
                }
            }
        }

        private void AddGroupItem(RibbonGroupItemViewModel tabGroupItemViewModel)
        {
            // The built-in check comes first and returns early, so a name matched there is never
            // also sent to the plugin creator.
            if (BuildInButtonsCreator.IsBuildInButton(tabGroupItemViewModel.Name))
            {
                BuildInButtonsCreator.Create(this, tabGroupItemViewModel);
                return;
            }

            PluginButtonsCreator.CreateButton(this, tabGroupItemViewModel);
        }

        private void RemoveGroupItem(RibbonGroupItemViewModel tabGroupItemViewModel)
        {
        }

        private static void OnCustomStylePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Clearing CustomStyle to null returns here and keeps the style already on the group.
            var styleKey = e.NewValue as string;
            if (styleKey == null)
            {
                return;
            }

            var bindableRibbonGroup = source as BindableRibbonGroup;
            if (bindableRibbonGroup == null)
            {
                return;
            }

            // TryFindResource searches up the element tree and then the application resources,
            // returning null if the key is found nowhere.
            var findedStyle = bindableRibbonGroup.TryFindResource(styleKey) as Style;
            if (findedStyle == null)
            {
                return;
            }

            var customStyleType = findedStyle.TargetType;
            var superType = typeof(BindableRibbonGroup);

            // A style targeting BindableRibbonGroup or any base class of it is accepted. For
            // example, a style targeting Actipro's Group passes, since BindableRibbonGroup derives
            // from Group, while one targeting Button is ignored.
            if (customStyleType != superType && !superType.IsSubclassOf(customStyleType))
            {
                return;
            }

            bindableRibbonGroup.Style = findedStyle;
        }
    }
}
