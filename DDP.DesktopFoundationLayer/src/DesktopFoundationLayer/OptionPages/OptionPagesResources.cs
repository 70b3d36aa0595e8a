/*
 * Reads the option page texts by name from this assembly's OptionPagesResources resources. The
 * ResourceManager is created on first use and kept. Each property asks it again with the UI
 * culture current at that moment, so a culture change shows in the next read.
 */
using System.Globalization;
using System.Resources;

namespace Callalor.DDP.DesktopFoundationLayer.OptionPages
{
    /// <summary>
    /// The texts of the option pages, in the current UI culture.
    /// </summary>
    internal static class OptionPagesResources
    {
        private static ResourceManager _resourceManager;

        private static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    _resourceManager = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.OptionPages.OptionPagesResources", typeof(OptionPagesResources).Assembly);
                }
                return _resourceManager;
            }
        }

        private static string GetString(string name)
        {
            // ResourceManager.GetString returns null when no resource has this name.
            return ResourceManager.GetString(name, CultureInfo.CurrentUICulture);
        }

        internal static string AssignShortCutTitle
        {
            get { return GetString("AssignShortCutTitle"); }
        }

        internal static string SeeAlso
        {
            get { return GetString("SeeAlso"); }
        }

        internal static string ShortcutUsedFor
        {
            get { return GetString("ShortcutUsedFor"); }
        }

        internal static string Indralogic2AssignAnyway
        {
            get { return GetString("Indralogic2AssignAnyway"); }
        }

        internal static string ShortcutAssigmentNotPossible
        {
            get { return GetString("ShortcutAssigmentNotPossible"); }
        }
    }
}
