/*
 * Data item for one trace level: a name, a checked state and an automation id.
 */
namespace MelmeNix.Application.ApplicationDialogs.Model
{
    public class TraceLevel
    {
        public string Name { get; set; }
        public bool IsItemChecked { get; set; }
        public string AutomationId { get; set; }
    }
}
