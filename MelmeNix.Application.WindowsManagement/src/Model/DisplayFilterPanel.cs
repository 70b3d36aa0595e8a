using System.Windows;
using System.Windows.Input;
using Cinch;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.WindowsManagement.Model
{
    /// <summary>
    /// An entry of the ribbon's filter panel mode menu: one display mode of the grid's filter panel.
    /// </summary>
    public class DisplayFilterPanel : ViewModelBase
    {
        private Visibility _iconVisibility = Visibility.Hidden;

        /// <summary>
        /// The text of the menu entry.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The access key of the menu entry.
        /// </summary>
        public string AccessText { get; set; }

        /// <summary>
        /// The filter panel mode that the entry sets.
        /// </summary>
        public DisplayFilterPanelMode FilterPanelMode { get; set; }

        /// <summary>
        /// The command that the entry runs, with the entry as its parameter.
        /// </summary>
        public ICommand Command { get; set; }

        /// <summary>
        /// Visible on the entry of the current mode only.
        /// </summary>
        public Visibility IconVisibility
        {
            get { return _iconVisibility; }
            set
            {
                if (_iconVisibility != value)
                {
                    _iconVisibility = value;
                    NotifyPropertyChanged(nameof(IconVisibility));
                }
            }
        }
    }
}
