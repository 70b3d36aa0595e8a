/*
 * Fixed integer sizes and spacings for laying out the action area buttons, the separation space
 * and the logo.
 */
namespace MelmeNix.Application.ButtonlessUi
{
    internal static class UiControlConstants
    {
        public const int ActionAreaButtonDistance = 10;
        public const int ActionAreaButtonHeight = 28;
        public const int ActionAreaButtonWidth = 100;
        public const int ActionAreaSeparationSpaceWidth = 22;
        public const int ActionAreaLogoSpaceHorizontal = 10;
        public const int ActionAreaLogoSpaceVertical = 10;
        public const int ActionAreaLogoTextWidthCorrection = 3;
    }
}
