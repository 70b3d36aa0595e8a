/*
 * Plain data holder pairing a theme's display name with its theme value.
 */
namespace MelmeNix.Application.ApplicationDialogs.Model
{
    public class ApplicationThemeInfo
    {
        public string ThemeName { get; set; }
        public string Theme { get; set; }
    }
}
