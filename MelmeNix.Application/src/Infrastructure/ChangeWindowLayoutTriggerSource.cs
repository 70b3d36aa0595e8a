using System;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>  
    /// Change windows layout Type will be tile window.  
    /// SingleTab window  
    /// and None.  
    /// </summary>  
    public enum ChangeWindowLayoutTriggerSource
    {
        /// <summary>
        /// Identifies which layout change triggered a document window layout event.
        /// </summary>
        TileLayoutChanged,
        SingleTab,
        None,
        // The sources the shell names.
        FromToolBar = 3,
        FromAppOption = 4,
        GlobalConfigurationFile = 5,
        Application = 6
    }
}
