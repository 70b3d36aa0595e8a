/*
 * Defines string keys for the default control and command-button styling, each value equal to its
 * constant's name. Keys cover mouse-over, pressed and selected states for background and border,
 * plus a foreground for controls. Command buttons add default and disabled states. Every visual
 * setting appears twice, once as a Color key and once as a Brush key with the same stem.
 */
namespace MelmeNix.Application.Infrastructure.OEM
{
    /// <summary>
    /// Being const, these values are baked into calling assemblies at compile time, so changing one
    /// needs a rebuild of each caller.
    /// </summary>
    public static class DefaultStyle
    {
        /// <summary>
        /// There are seven Control Color keys here and the seven matching Brush keys below, in the
        /// same order.
        /// </summary>
        public const string ControlMouseOverBackgroundColor = "ControlMouseOverBackgroundColor";
        public const string ControlMouseOverBorderColor = "ControlMouseOverBorderColor";
        public const string ControlMousePressedBackgroundColor = "ControlMousePressedBackgroundColor";
        public const string ControlMousePressedBorderColor = "ControlMousePressedBorderColor";
        public const string ControlSelectedBackgroundColor = "ControlSelectedBackgroundColor";
        public const string ControlSelectedBorderColor = "ControlSelectedBorderColor";
        public const string ControlForegroundColor = "ControlForegroundColor";

        /// <summary>
        /// Adding a control state means adding both its Color key and its Brush key to keep the
        /// pairs complete.
        /// </summary>
        public const string ControlMouseOverBackgroundBrush = "ControlMouseOverBackgroundBrush";
        public const string ControlMouseOverBorderBrush = "ControlMouseOverBorderBrush";
        public const string ControlMousePressedBackgroundBrush = "ControlMousePressedBackgroundBrush";
        public const string ControlMousePressedBorderBrush = "ControlMousePressedBorderBrush";
        public const string ControlSelectedBackgroundBrush = "ControlSelectedBackgroundBrush";
        public const string ControlSelectedBorderBrush = "ControlSelectedBorderBrush";
        public const string ControlForegroundBrush = "ControlForegroundBrush";

        /// <summary>
        /// Command buttons have five states: mouse-over, pressed, selected, default and disabled.
        /// Each has a background and a border, giving ten Color keys followed by ten Brush keys.
        /// </summary>
        public const string CommandButtonMouseOverBackgroundColor = "CommandButtonMouseOverBackgroundColor";
        public const string CommandButtonMouseOverBorderColor = "CommandButtonMouseOverBorderColor";
        public const string CommandButtonMousePressedBackgroundColor = "CommandButtonMousePressedBackgroundColor";
        public const string CommandButtonMousePressedBorderColor = "CommandButtonMousePressedBorderColor";
        public const string CommandButtonSelectedBackgroundColor = "CommandButtonSelectedBackgroundColor";
        public const string CommandButtonSelectedBorderColor = "CommandButtonSelectedBorderColor";
        public const string CommandButtonDefaultBackgroundColor = "CommandButtonDefaultBackgroundColor";
        public const string CommandButtonDefaultBorderColor = "CommandButtonDefaultBorderColor";
        /// <summary>
        /// Only command buttons have the default and disabled states, and only controls have a
        /// foreground key.
        /// </summary>
        public const string CommandButtonDisabledBackgroundColor = "CommandButtonDisabledBackgroundColor";
        public const string CommandButtonDisabledBorderColor = "CommandButtonDisabledBorderColor";
        public const string CommandButtonMouseOverBackgroundBrush = "CommandButtonMouseOverBackgroundBrush";
        public const string CommandButtonMouseOverBorderBrush = "CommandButtonMouseOverBorderBrush";
        public const string CommandButtonMousePressedBackgroundBrush = "CommandButtonMousePressedBackgroundBrush";
        public const string CommandButtonMousePressedBorderBrush = "CommandButtonMousePressedBorderBrush";
        public const string CommandButtonSelectedBackgroundBrush = "CommandButtonSelectedBackgroundBrush";
        public const string CommandButtonSelectedBorderBrush = "CommandButtonSelectedBorderBrush";
        public const string CommandButtonDefaultBackgroundBrush = "CommandButtonDefaultBackgroundBrush";
        public const string CommandButtonDefaultBorderBrush = "CommandButtonDefaultBorderBrush";
        public const string CommandButtonDisabledBackgroundBrush = "CommandButtonDisabledBackgroundBrush";
        public const string CommandButtonDisabledBorderBrush = "CommandButtonDisabledBorderBrush";
    }
}
