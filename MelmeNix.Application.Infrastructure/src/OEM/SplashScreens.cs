/*
 * Defines the string keys that style the splash screen: loading text color, opacity, font and
 * position, the window background, the animation's top position, two visibility flags and a XAML
 * key. Each value is the constant's own name.
 */
namespace MelmeNix.Application.Infrastructure.OEM
{
    /// <summary>
    /// The loading text has both a left and a top position key, but the animation only a top one.
    /// </summary>
    public static class SplashScreens
    {
        public const string SplashScreenLoadingTextForeground = "SplashScreenLoadingTextForeground";
        public const string SplashScreenLoadingWindowBackground = "SplashScreenLoadingWindowBackground";
        public const string SplashScreenLoadingTextForegroundOpacity = "SplashScreenLoadingTextForegroundOpacity";
        public const string SplashScreenLoadingTextFontFamily = "SplashScreenLoadingTextFontFamily";
        public const string SplashScreenLoadingTextFontSize = "SplashScreenLoadingTextFontSize";
        public const string SplashScreenLoadingTextFontStyle = "SplashScreenLoadingTextFontStyle";
        /// <summary>
        /// Among these key classes, only the splash screen has a FontWeight key alongside family,
        /// size and style.
        /// </summary>
        public const string SplashScreenLoadingTextFontWeight = "SplashScreenLoadingTextFontWeight";
        public const string SplashScreenLoadingTextLeftPosition = "SplashScreenLoadingTextLeftPosition";
        public const string SplashScreenLoadingTextTopPosition = "SplashScreenLoadingTextTopPosition";
        public const string SplashScreenLoadingAnimationTopPosition = "SplashScreenLoadingAnimationTopPosition";
        public const string IsSplashScreenLoadingTextVisible = "IsSplashScreenLoadingTextVisible";
        public const string IsSplashScreenLoadingAnimationVisible = "IsSplashScreenLoadingAnimationVisible";
        public const string SplashScreenXaml = "SplashScreenXaml";
    }
}
