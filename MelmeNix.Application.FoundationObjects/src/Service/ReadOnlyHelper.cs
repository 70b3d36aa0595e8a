/*
 * Holds a process-wide read-only flag in a lazily created singleton and raises ReadOnlyChanged
 * with itself as sender only when the value actually changes, so setting the same value twice
 * notifies once.
 */
using MelmeNix.Application.Services;

namespace MelmeNix.Application.FoundationObjects.Service
{
    public class ReadOnlyHelper
    {
        private static ReadOnlyHelper _instance;
        private bool _readonly;
        private ReadOnlyHelper()
        {
        }

        public static ReadOnlyHelper GetInstance()
        {
            return _instance ?? (_instance = new ReadOnlyHelper());
        }

        public bool Readonly
        {
            get { return _readonly; }
            set
            {
                if (_readonly != value)
                {
                    _readonly = value;
                    if (ReadOnlyChanged != null)
                    {
                        ReadOnlyChanged(this);
                    }
                }
            }
        }

        public event NoArgumentEventHandler ReadOnlyChanged;
    }
}
