/*
 * Base class that raises PropertyChanged for derived classes, either from a property name or from
 * prepared event args.
 */
using System.ComponentModel;

namespace MelmeNix.Application.Infrastructure.Utility
{
    /// <summary>
    /// Base of the classes that tell bindings about changed properties.
    /// </summary>
    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(PropertyChangedEventArgs args)
        {
            // Copying to a local keeps the null check and the call on the same delegate, even if
            // another thread removes the last handler in between.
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
