/*
 * String constants matching property names on the ribbon view models, such as Label, Visible,
 * Command, IsChecked and CustomStyle.
 */
namespace MelmeNix.Application.ApplicationControls.Ribbon.Constants
{
    class BindingProperties
    {
        public const string Label = "Label";
        public const string Caption = "Caption";
        public const string Visible = "Visible";
        public const string RibbonButtonSmallIcon = "SmallIcon";
        public const string RibbonButtonLargeIcon = "LargeIcon";
        /// <summary>
        /// The button and group icon constants share the same strings, SmallIcon and LargeIcon.
        /// </summary>
        public const string RibbonGroupLargeIcon = "LargeIcon";
        public const string RibbonGroupSmallIcon = "SmallIcon";
        public const string Command = "Command";
        public const string IsChecked = "IsChecked";
        public const string CustomStyle = "CustomStyle";
    }
}
