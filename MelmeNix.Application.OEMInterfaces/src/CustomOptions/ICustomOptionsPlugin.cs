using System.Collections.Generic;

namespace MelmeNix.Application.OEMInterfaces.CustomOptions
{
    /// <summary>
    /// Custom options allows to add own UIs for user configurations in the application options window.
    /// Add custom options to the options dialog.
    /// </summary>
    public interface ICustomOptionsPlugin
    {
        /// <summary>
        /// Keyed by string; each entry supplies one custom options page.
        /// </summary>
        Dictionary<string, ICustomOptions> CustomOptions { get; }
    }
}
