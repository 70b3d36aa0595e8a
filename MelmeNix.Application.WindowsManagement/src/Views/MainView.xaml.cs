using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using Microsoft.Practices.Prism.Events;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.WindowsManagement.ViewModel;

namespace MelmeNix.Application.WindowsManagement.Views
{
    /// <summary>
    /// The main view: the ribbon above the dock site, whose workspace holds the documents. Once
    /// built it hands the ribbon and the dock site to the windows manager (MainViewStartedEvent),
    /// and it tells when it has loaded (MainViewLoadedEvent).
    /// </summary>
    [Export(typeof(IMainView))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class MainView : IMainView
    {
        private static readonly double MinimizedRibbonHeight = 24;

        private readonly IEventAggregator _eventAggregator;

        private bool _isRibbonMinimized;

        /// <summary>
        /// The windows manager is imported so that it has subscribed before the main view starts.
        /// </summary>
        [ImportingConstructor]
        public MainView(IEventAggregator eventAggregator, IWindowsManagerService windowsManagerService)
        {
            _eventAggregator = eventAggregator;
            InitializeComponent();
            MainRibbon.SelectionChanged += (sender, e) => SelectShownTab();

            _eventAggregator.GetEvent<MainViewStartedEvent>().Publish(
                new MainViewStartedEventArgs(MainRibbon, MainDockSite, MainTabbedMdiHost, MainTabbedMdiContainer));
            Loaded += OnLoaded;
        }

        /// <summary>
        /// A minimized ribbon shows its tab headers only.
        /// </summary>
        public bool IsRibbonMinimized
        {
            get { return _isRibbonMinimized; }
            set
            {
                _isRibbonMinimized = value;
                MainRibbon.MaxHeight = value ? MinimizedRibbonHeight : double.PositiveInfinity;
            }
        }

        public void ShowContextualRibbonTabGroups()
        {
            GroupAndFilterTab.Visibility = Visibility.Visible;
        }

        public void HideContextualRibbonTabGroups()
        {
            GroupAndFilterTab.Visibility = Visibility.Collapsed;
            SelectShownTab();
        }

        /// <summary>
        /// A tab that is not shown (the contextual tab while no grid is active) is never the selected
        /// one: the first shown tab is selected instead.
        /// </summary>
        private void SelectShownTab()
        {
            var selectedTab = MainRibbon.SelectedTab;
            if (selectedTab != null && selectedTab.Visibility != Visibility.Visible)
            {
                MainRibbon.SelectedItem = MainRibbon.Tabs.OfType<Tab>().FirstOrDefault(tab => tab.Visibility == Visibility.Visible);
            }
        }

        private ShellViewModel ShellViewModel
        {
            get { return DataContext as ShellViewModel; }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SelectShownTab();
            if (ShellViewModel != null)
            {
                ViewCommands.Run(ShellViewModel.MainViewLoadedCommand, sender, e);
            }

            _eventAggregator.GetEvent<MainViewLoadedEvent>().Publish(EventArgs.Empty);
        }

        private void OnGroupAndFilterTabLoaded(object sender, RoutedEventArgs e)
        {
            var contextualTabGroupViewModel = GroupAndFilterTab.DataContext as GroupAndFilterContextualTabGroupViewModel;
            if (contextualTabGroupViewModel != null)
            {
                ViewCommands.Run(contextualTabGroupViewModel.ContextualGroupLoadedCommand, sender, e);
            }
        }

        private void OnFilterModePopupOpened(object sender, EventArgs e)
        {
            var contextualTabGroupViewModel = GroupAndFilterTab.DataContext as GroupAndFilterContextualTabGroupViewModel;
            if (contextualTabGroupViewModel != null)
            {
                ViewCommands.Run(contextualTabGroupViewModel.FilterModePopupOpenedCommand, sender, e);
            }
        }

        private void OnRibbonSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (ShellViewModel != null)
            {
                ViewCommands.Run(ShellViewModel.RibbonSizeChangedCommand, sender, e);
            }
        }

        private void OnRibbonApplicationMenuOpenChanged(object sender, EventArgs e)
        {
            if (ShellViewModel != null)
            {
                ViewCommands.Run(ShellViewModel.ApplicationMenuOpenChangedCommand, sender, e);
            }
        }
    }
}
