using System;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Flag values may be combined, for example DesktopStarted | DesktopActive gives 0x000A.
    /// </summary>
    [Flags]
    public enum DesktopState
    {
        DesktopStarting = 0x0001,

        DesktopStarted = 0x0002,

        DesktopShutdown = 0x0004,

        DesktopActive = 0x0008,

        DesktopClosing = 0x0010,
        // The names the desktop frame manager and the runtime use.
        Starting = DesktopStarting,
        Started = DesktopStarted,
        Stopping = DesktopShutdown,
        Killing = 0x0020
    }
}
