/*
 * Holds the ribbon tab name and ribbon style name that the view-mode switches use.
 */
namespace SensorStudio2.Services
{
    class Constants
    {
        public const string ActionTab = "ActionTab";

        public const string CustomRibbonStyle = "CustomRibbonStyle";
    }
}
