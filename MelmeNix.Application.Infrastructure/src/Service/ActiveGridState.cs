namespace MelmeNix.Application.Infrastructure.Service
{
    using System.ComponentModel;
    using Cinch;
    using MelmeNix.Application.Infrastructure.Utility;

    /// <summary>
    /// The system active grid state.
    /// </summary>
    public class ActiveGridState : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Current instance of the <see cref="ActiveGridState"/> class.
        /// </summary>
        private static ActiveGridState _current;

        /// <summary>
        /// The active grid name.
        /// </summary>
        private string _activeGridName;

        /// <summary>
        /// The active column name.
        /// </summary>
        private string _activeColumnName;

        /// <summary>
        /// Gets as the Application State new instance.
        /// </summary>
        public static ActiveGridState Current
        {
            // Created on first access without locking; every caller then shares this one instance.
            get { return _current ?? (_current = new ActiveGridState()); }
        }

        /// <summary>
        /// Gets or sets the name of the active grid.
        /// </summary>
        /// <value>
        /// The name of the active grid.
        /// </value>
        public string ActiveGridName
        {
            get
            {
                return _activeGridName;
            }

            set
            {
                _activeGridName = value;
                // PropertyChanged is raised on every set, even when the value is unchanged. The
                // cached args are built by field initializers, which run before any setter can be
                // called, so their place at the bottom of the class does not matter.
                NotifyPropertyChanged(_activeGridNameArgs);
            }
        }

        /// <summary>
        /// Gets or sets the name of the active column.
        /// </summary>
        /// <value>
        /// The name of the active column.
        /// </value>
        public string ActiveColumnName
        {
            get
            {
                return _activeColumnName;
            }

            set
            {
                _activeColumnName = value;
                // As with ActiveGridName, a notification is raised on every assignment.
                NotifyPropertyChanged(_activeColumnNameArgs);
            }
        }

        /// <summary>
        /// The active grid name event args.
        /// </summary>
        private readonly PropertyChangedEventArgs _activeGridNameArgs = ObservableHelper.CreateArgs<ActiveGridState>(args => args.ActiveGridName);

        /// <summary>
        /// The active column name event args.
        /// </summary>
        private readonly PropertyChangedEventArgs _activeColumnNameArgs = ObservableHelper.CreateArgs<ActiveGridState>(args => args.ActiveColumnName);
    }
}
