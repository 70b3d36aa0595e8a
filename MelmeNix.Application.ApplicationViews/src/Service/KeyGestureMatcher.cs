/*
 * Decides whether a pressed key, together with the modifier keys physically held at that moment,
 * matches one of a list of gestures, and runs the first matching command that can execute.
 * Modifier state is read through IWin32Imports rather than from the key event. Left and right
 * variants of each modifier count the same.
 */
namespace MelmeNix.Application.ApplicationViews.Service
{
    using System.Collections.Generic;
    using System.Windows.Input;

    using MelmeNix.Application.ApplicationViews.ServiceInterface;

    public class KeyGestureMatcher
    {
        /// <summary>
        /// Virtual-key codes queried by GetModifierKeys, one for each left and right modifier key.
        /// </summary>
        private const byte VkLeftAlt = 0xA4;
        private const byte VkLeftControl = 0xA2;
        private const byte VkLeftShift = 0xA0;
        private const byte VkLeftWindows = 0x5B;
        private const byte VkRightAlt = 0xA5;
        private const byte VkRightControl = 0xA3;
        private const byte VkRightShift = 0xA1;
        private const byte VkRightWindows = 0x5C;

        private readonly IWin32Imports _win32Imports;

        public KeyGestureMatcher(IWin32Imports win32Imports)
        {
            this._win32Imports = win32Imports;
        }

        public bool MatchKeyGesture(Key key, IEnumerable<KeyGestureCommand> keyGestures)
        {
            foreach (var keyGestureCommand in keyGestures)
            {
                // Gestures are tried in list order, so when two entries share a gesture the
                // earlier executable one runs and the rest do not.
                if (this.IsMatch(keyGestureCommand.KeyGesture, key) && keyGestureCommand.Command.CanExecute(new object()))
                {
                    keyGestureCommand.Execute();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the modifier set from scratch on each call; for example, right Ctrl plus left
        /// Shift held gives Control | Shift.
        /// </summary>
        private ModifierKeys GetModifierKeys()
        {
            var modifierKeys = ModifierKeys.None;

            var controlKeyIsPressed = this._win32Imports.IsKeyPressed(VkLeftControl);
            var rightControlKeyIsPressed = this._win32Imports.IsKeyPressed(VkRightControl);

            if (controlKeyIsPressed || rightControlKeyIsPressed)
            {
                modifierKeys |= ModifierKeys.Control;
            }

            var shiftKeyIsPressed = this._win32Imports.IsKeyPressed(VkLeftShift);
            var rightShiftKeyIsPressed = this._win32Imports.IsKeyPressed(VkRightShift);

            if (shiftKeyIsPressed || rightShiftKeyIsPressed)
            {
                modifierKeys |= ModifierKeys.Shift;
            }

            var altKeyIsPressed = this._win32Imports.IsKeyPressed(VkLeftAlt);
            var rightAltKeyIsPressed = this._win32Imports.IsKeyPressed(VkRightAlt);

            if (altKeyIsPressed || rightAltKeyIsPressed)
            {
                modifierKeys |= ModifierKeys.Alt;
            }

            var winkeyIsPressed = this._win32Imports.IsKeyPressed(VkLeftWindows);
            var rightWinkeyIsPressed = this._win32Imports.IsKeyPressed(VkRightWindows);

            if (winkeyIsPressed || rightWinkeyIsPressed)
            {
                modifierKeys |= ModifierKeys.Windows;
            }

            return modifierKeys;
        }

        private bool IsMatch(KeyGesture keyGesture, Key key)
        {
            // Modifiers must match exactly: while Ctrl+Shift is held, a Ctrl+S gesture does not
            // match the S key.
            if (key == keyGesture.Key && this.GetModifierKeys() == keyGesture.Modifiers)
            {
                return true;
            }

            return false;
        }
    }
}
