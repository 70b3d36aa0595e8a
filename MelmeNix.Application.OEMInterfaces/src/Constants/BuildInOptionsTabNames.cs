/*
 * Holds the string name of the built-in General options tab.
 */
namespace MelmeNix.Application.OEMInterfaces.Constants
{
    public class BuildInOptionsTabNames
    {
        public const string General = "General";
    }
}
