/*
 * Exposes a read-only flashing flag on an INotifyPropertyChanged source.
 */
using System.ComponentModel;

namespace MelmeNix.Application.Infrastructure
{
    public interface IErrorLogFlashingState : INotifyPropertyChanged
    {
        bool IsFlashing { get; }
    }
}
