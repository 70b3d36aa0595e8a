/*
 * Keeps three GUID strings, in braced hyphenated text form, as static fields that any code can
 * read or reassign.
 */
namespace Callalor.DDP.ToolWindowMenuService
{
    public class GUIDs
    {
        public static string ToolWindowServiceGUID = "{C6408BFA-A891-4e83-881F-0C11908D7C5A}";
        public static string TopLevelMenuSlotGUID = "{6E184715-FC8F-4b9b-9B9D-5043D1DFA501}";
        public static string ActionSubListMenuSlotGUID = "{DE3675FA-167F-418f-95F6-740680972626}";
    }
}
