/*
 * Keeps a list of key gestures and commands for each UI element. It hooks each element's
 * PreviewKeyDown once, so every key press is checked against that element's list by a new
 * KeyGestureMatcher. A match marks the event handled; otherwise the event continues unchanged. The
 * registry is a shared MEF part, so all importers add to one set of shortcuts.
 */
namespace MelmeNix.Application.ApplicationViews.Service
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Input;

    using MelmeNix.Application.ApplicationViews.ServiceInterface;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Utility;

    [Export(typeof(IKeyboardShortcutRegistry))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class KeyboardShortcutRegistry : IKeyboardShortcutRegistry
    {
        private readonly IWin32Imports _win32Imports;
        /// <summary>
        /// Keyed by element; an element appears here exactly when the handler has been attached to
        /// it.
        /// </summary>
        private readonly Dictionary<FrameworkElement, List<KeyGestureCommand>> _shortcuts;

        [ImportingConstructor]
        public KeyboardShortcutRegistry(IWin32Imports win32Imports)
        {
            this._win32Imports = win32Imports;
            this._shortcuts = new Dictionary<FrameworkElement, List<KeyGestureCommand>>();
        }

        public bool RegisterShortcut(FrameworkElement scope, KeyGesture keyGesture, ICommand command)
        {
            Throws.IfNull(scope, "scope");
            Throws.IfNull(keyGesture, "keyGesture");
            Throws.IfNull(command, "command");
            
            // Only the first registration for an element subscribes the handler, so later gestures
            // on that element share one subscription.
            if (!this._shortcuts.ContainsKey(scope))
            {
                this._shortcuts.Add(scope, new List<KeyGestureCommand>());
                scope.PreviewKeyDown += new KeyEventHandler(this.OnScope_PreviewKeyDown);
            }

            // Duplicates are not checked; the new entry is appended after earlier ones, and the
            // matcher gives earlier entries priority.
            this._shortcuts[scope].Add(new KeyGestureCommand(keyGesture, command));
            return true;
        }

        public bool RegisterShortcut(FrameworkElement scope, Key key, ICommand command)
        {
            Throws.IfNull(scope, "scope");
            Throws.IfNull(key, "key");
            Throws.IfNull(command, "command");
            
            if (!this._shortcuts.ContainsKey(scope))
            {
                this._shortcuts.Add(scope, new List<KeyGestureCommand>());
                scope.PreviewKeyDown += new KeyEventHandler(this.OnScope_PreviewKeyDown);
            }

            // A gesture built from the key alone has no modifiers, so it matches only while no
            // modifier key is held.
            this._shortcuts[scope].Add(new KeyGestureCommand(new KeyGesture(key), command));
            return true;
        }

        private void OnScope_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;

            // Argument is not of correct type
            if (element == null)
            {
                return;
            }
            
            // The lookup finds an entry because the handler is attached only to elements added as
            // keys, and sender is the element the handler was attached to.
            List<KeyGestureCommand> keyGestures = this._shortcuts[element];
            KeyGestureMatcher keyGestureMatcher = new KeyGestureMatcher(this._win32Imports);

            if (keyGestureMatcher.MatchKeyGesture(e.Key, keyGestures))
            {
                // Marking the event handled keeps later handlers from receiving this key press.
                e.Handled = true;
            }
        }
    }
}
