using System.ComponentModel.Composition;
using Cinch;

namespace MelmeNix.Application.WindowsManagement.ViewModel
{
    /// <summary>
    /// View model of the ribbon's backstage (the application menu): its pages are the views that the
    /// backstage regions hold; it hands them the shell's view model.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BackstageViewModel : ViewModelBase
    {
        private ShellViewModel _shellViewModel;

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
    }
}
