/*
 * Observable holder of one view mode that raises a property-change notification for Mode.
 */
namespace MelmeNix.Application.Infrastructure.Service
{
    using System.ComponentModel;
    using SensorStudio2.Interfaces.ViewMode;
    using System.Linq.Expressions;
    using Cinch;

    public class ViewMode : ViewModelBase, IViewMode
    {
        private ViewModes _mode;

        public ViewModes Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                // Assigning the same mode again raises nothing, so listeners fire only on real
                // changes.
                if (_mode != value)
                {
                    _mode = value;
                    NotifyPropertyChanged(_modeArgs);
                }
            }
        }

        private static readonly PropertyChangedEventArgs _modeArgs = ObservableHelper.CreateArgs<ViewMode>(x => x.Mode);
    }

}
