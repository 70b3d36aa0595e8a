// Stand-in for the Actipro WPF shared library: routed event data of a changed boolean property.
using System;
using System.Windows;

namespace ActiproSoftware.Windows
{
    /// <summary>
    /// Carries the old and the new value of a boolean property whose change is raised as a routed event.
    /// </summary>
    public class BooleanPropertyChangedRoutedEventArgs : RoutedEventArgs
    {
        public BooleanPropertyChangedRoutedEventArgs(RoutedEvent routedEvent, object source, bool oldValue, bool newValue)
            : base(routedEvent, source)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public bool OldValue { get; private set; }

        public bool NewValue { get; private set; }

        /// <summary>
        /// Handlers are EventHandler&lt;BooleanPropertyChangedRoutedEventArgs&gt; delegates.
        /// </summary>
        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            var handler = genericHandler as EventHandler<BooleanPropertyChangedRoutedEventArgs>;
            if (handler != null)
            {
                handler(genericTarget, this);
                return;
            }

            base.InvokeEventHandler(genericHandler, genericTarget);
        }
    }
}
