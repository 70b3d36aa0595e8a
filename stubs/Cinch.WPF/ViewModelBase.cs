// Stand-in for Cinch's ViewModelBase (Cinch): property-change notification for view models.
using System;
using System.ComponentModel;

namespace Cinch
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged for the property named.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(PropertyChangedEventArgs args)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            NotifyPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
