/*
 * Switches between touch and mouse modes, exposes the current mode, and raises TouchModeChanged.
 */
using System;

namespace MelmeNix.Application.Infrastructure
{
    public interface ITouchMouseController
    {
        event EventHandler TouchModeChanged;

        ITouchMouseMode CurrentMode { get; }

        void SwitchToTouchMode();

        void SwitchToMouseMode();
    }
}
