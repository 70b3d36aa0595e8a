/*
 * Resource keys of the default ribbon styles. RestoreDefaultStyle on the ribbon view model assigns
 * RibbonStyle as its CustomStyle.
 */
namespace MelmeNix.Application.ApplicationControls.Ribbon.Constants
{
    class DefaultStyles
    {
        public const string RibbonButtonStyle = "DefaultRibbonButtonStyle";
        public const string RibbonTabStyle = "DefaultRibbonTabStyle";
        public const string RibbonGroupStyle = "DefaultRibbonGroupStyle";
        public const string RibbonStyle = "DefaultRibbonStyle";
    }
}
