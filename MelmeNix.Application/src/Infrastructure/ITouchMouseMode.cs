/*
 * Observable pair of flags telling whether touch or mouse mode is active.
 */
using System.ComponentModel;

namespace MelmeNix.Application.Infrastructure
{
    public interface ITouchMouseMode : INotifyPropertyChanged
    {
        bool IsTouchMode { get; }

        bool IsMouseMode { get; }
    }
}
