using MelmeNix.Application.Services;

namespace MelmeNix.Application.HTMLExport
{
    /// <summary />
    internal delegate void CancelRequestEventHandler();
}
