/*
 * Holds three project attribute keys whose values are fixed GUID-format strings rather than their
 * constant names.
 */
namespace MelmeNix.Application.Infrastructure.OEM
{
    public static class ProjectAttributeKeys
    {
        public const string UiLayoutProjectAttributePrefix = "D983E900-4467-4ED3-AA5C-F7A188DEF074";
        public const string ProjectActiveNode = "B7E5373E-22FC-435A-AAA9-18C471F95B4B";
        public const string CustomizedIconAttribute = "B7D10B8B-DF84-458E-A4C0-F8EA7B9C7EC4";
    }

}
