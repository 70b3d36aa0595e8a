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
        None
    }
}
