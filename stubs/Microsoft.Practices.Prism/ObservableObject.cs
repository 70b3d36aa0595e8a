// Stand-in for Prism 4's ObservableObject<T> (Microsoft.Practices.Prism): a value that reports its changes.
using System.ComponentModel;

namespace Microsoft.Practices.Prism
{
    /// <summary>
    /// Holds one value and raises PropertyChanged when it changes.
    /// </summary>
    public class ObservableObject<T> : INotifyPropertyChanged
    {
        private T _value;

        public event PropertyChangedEventHandler PropertyChanged;

        public T Value
        {
            get
            {
                return _value;
            }

            set
            {
                if (Equals(_value, value))
                {
                    return;
                }

                _value = value;
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("Value"));
                }
            }
        }
    }
}
