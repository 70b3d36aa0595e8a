/*
 * Keeps string names for the ribbon customization in nested static classes, reached as
 * Constants.RibbonConfigPropertyNames.Name and visible only inside this assembly.
 */
namespace MelmeNix.Application.WindowsManagement.Service.Ribbon.Custom
{
    /// <summary>
    /// Names used by the ribbon customization.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The property names of a ribbon plug-in's configuration (the JSON text that
        /// IRibbonPlugin.GetRibbonConfig returns).
        /// </summary>
        internal static class RibbonConfigPropertyNames
        {
            /// <summary>
            /// Each name comes from nameof, so its value is the constant's own identifier: renaming
            /// a constant also changes the key text it stands for, and configuration text using the
            /// old key would no longer match.
            /// </summary>
            public const string Tabs = nameof(Tabs);
            public const string Groups = nameof(Groups);
            public const string GroupItems = nameof(GroupItems);
            public const string OrientationGroups = nameof(OrientationGroups);
            public const string Name = nameof(Name);
            public const string LabelResToken = nameof(LabelResToken);
            public const string TooltipResToken = nameof(TooltipResToken);
            public const string AutomationId = nameof(AutomationId);
            public const string KeyAccessTip = nameof(KeyAccessTip);
            public const string Visible = nameof(Visible);
            public const string CustomStyle = nameof(CustomStyle);
            public const string GroupPriority = nameof(GroupPriority);
            public const string GroupItemType = nameof(GroupItemType);
            // The GroupItemType value of a button.
            public const string ButtonType = "Button";
            public const string SmallIcon = nameof(SmallIcon);
            public const string LargeIcon = nameof(LargeIcon);
            public const string SeparateWithPrevious = nameof(SeparateWithPrevious);
            public const string Orientation = nameof(Orientation);
            public const string OrientationGroupId = nameof(OrientationGroupId);
            public const string AssociatedOrientationGroup = nameof(AssociatedOrientationGroup);
        }
    }
}
