namespace MelmeNix.Application.ButtonlessUi
{
    /// <summary>
    /// Layout sizes for the action area buttons, separator and logo. The constants carry no unit
    /// themselves and are read by code that lays out those controls.
    /// </summary>
    internal static class UiControlConstants
    {
        // Margin from Content to Button
        public const int ActionAreaButtonDistance = 10;

        // Button height
        public const int ActionAreaButtonHeight = 28;

        // Button width
        public const int ActionAreaButtonWidth = 100;

        // SeartationArea width
        public const int ActionAreaSeparationSpaceWidth = 22;

        // Logo space horizontal
        public const int ActionAreaLogoSpaceHorizontal = 10;

        // Logo and margin at right & bottom & next to text vertically
        public const int ActionAreaLogoSpaceVertical = 10;

        // Space between logo and text in action area vertically 
        public const int ActionAreaLogoTextWidthCorrection = 3;
    }
}
