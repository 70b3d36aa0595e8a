/*
 * Key names for ribbon configuration properties. They cover tabs, groups and their items, labels,
 * icons, tooltips, visibility and orientation groups.
 */
namespace MelmeNix.Application.OEMInterfaces.Constants
{
    /// <summary>
    /// Unlike the other constant classes, these are static fields rather than const. Their values
    /// are read at run time instead of being copied into referencing assemblies.
    /// </summary>
    public static class RibbonConfigPropertyNames
    {
        public static string Tabs = "tabs";
        public static string Name = "name";
        public static string LabelResToken = "label_res_token";
        public static string AutomationId = "automation_id";
        public static string KeyAccessTip = "key_access_tip";
        public static string Visible = "visible";
        public static string Groups = "groups";
        public static string GroupPriority = "priority";
        public static string SmallIcon = "small_icon";
        public static string LargeIcon = "large_icon";
        public static string GroupItems = "group_items";
        public static string GroupItemType = "group_item_type";
        public static string TooltipResToken = "tooltip_res_token";
        public static string ButtonType = "button";
        /// <summary>
        /// Several field names differ from their keys. AssociatedOrientationGroup is
        /// "orientation_group_id", GroupPriority is "priority", OrientationGroupId is "id" and
        /// ButtonType is "button".
        /// </summary>
        public static string AssociatedOrientationGroup = "orientation_group_id";
        public static string OrientationGroups = "orientation_groups";
        public static string OrientationGroupId = "id";
        public static string Orientation = "orientation";
        public static string SeparateWithPrevious = "separate_with_previous";
        public static string CustomStyle = "custom_style";
        public static string IsChecked = "is_checked";
    }
}
