using System.ComponentModel.Composition;
using Cinch;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.WindowsManagement.ViewModel
{
    /// <summary>
    /// View model of the ribbon's backstage (the application menu): its pages are the views that the
    /// backstage regions hold; it hands them the shell's view model and holds the selected tab.
    /// </summary>
    [Export]
    [Export(typeof(IBackstageTabSelection))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BackstageViewModel : ViewModelBase, IBackstageTabSelection
    {
        private ShellViewModel _shellViewModel;
        private BackstageTabs _selectedTab;

        /// <summary>
        /// The shell's view model, set once the main window has loaded.
        /// </summary>
        public ShellViewModel ShellViewModel
        {
            get { return _shellViewModel; }
            set
            {
                if (_shellViewModel != value)
                {
                    _shellViewModel = value;
                    NotifyPropertyChanged(nameof(ShellViewModel));
                }
            }
        }

        /// <summary>
        /// The backstage tab shown; the dock site helper sets it when a tab is asked for.
        /// </summary>
        public BackstageTabs SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                if (_selectedTab != value)
                {
                    _selectedTab = value;
                    NotifyPropertyChanged(nameof(SelectedTab));
                    NotifyPropertyChanged(nameof(SelectedTabIndex));
                }
            }
        }

        /// <summary>
        /// The selected tab as the index of the backstage's tab control (BackstageTabs values are
        /// tab indices).
        /// </summary>
        public int SelectedTabIndex
        {
            get { return (int)SelectedTab; }
            set { SelectedTab = (BackstageTabs)value; }
        }
    }
}
