using System.ComponentModel;
using Cinch;

namespace MelmeNix.Application.Infrastructure.Service
{
    /// <summary>
    /// This is an error log flashing state exporter class.
    /// </summary>
    public class ErrorLogFlashingState : ViewModelBase, IErrorLogFlashingState
    {
        /// <summary>
        /// The isFlashing field.
        /// </summary>
        private bool _isFlashing;

        /// <summary>
        /// Gets or sets the property isFlashing.
        /// </summary>
        public bool IsFlashing
        {
            get
            {
                return _isFlashing;
            }

            set
            {
                _isFlashing = value;
                // Notifies on every set, even when the value is unchanged. The args are static and
                // shared by all instances.
                NotifyPropertyChanged(_isFlashingArgs);
            }
        }

        /// <summary>
        /// The flashing Instance status.
        /// </summary>
        private static readonly PropertyChangedEventArgs _isFlashingArgs =
            ObservableHelper.CreateArgs<ErrorLogFlashingState>(_ => _.IsFlashing);
    }
}
