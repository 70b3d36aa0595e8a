using System;

namespace Callalor.DDP.BarInterface
{
    /// <summary>
    /// Tells the GUI creator what to do besides creating the bar items; the flags of several
    /// Create calls are combined until the next pass.
    /// </summary>
    [Flags]
    public enum GUICreatorFlags
    {
        None = 0,
        UpdateStatus = 0x01,
        GroupRecreated = 0x02,
        Recreate = 0x04,
        Refresh = 0x08,
        Layout = 0x10,
        DockingSites = 0x20,
        Default = Layout | DockingSites
    }
}
