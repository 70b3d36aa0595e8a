using System.Collections.Generic;
using System.Windows.Input;

namespace MelmeNix.Application.OEMInterfaces
{
    /// <summary>
    /// A ribbon plugin that can change the application ribbon.
    /// </summary>
    public interface IRibbonPlugin
    {
        /// <summary>
        /// Identifies the plugin among the ribbon plugins.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns the configuration text whose keys are listed in RibbonConfigPropertyNames.
        /// </summary>
        string GetRibbonConfig();

        /// <summary>
        /// Maps command names to the commands that the ribbon buttons bind to.
        /// </summary>
        Dictionary<string, ICommand> GetCommandBindings();

        string GetLocalizedString(string resourceToken);
    }
}
