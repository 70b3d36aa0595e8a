/*
 * Starts monitoring surface rotation, offers a SurfaceDisplayChanged event, and repositions a
 * given window after rotation.
 */
using System;
using System.Windows;

namespace MelmeNix.Application.WindowsManagement {
    public interface ISurfaceInteractionService {
        event EventHandler SurfaceDisplayChanged;
        void StartMonitorSurfaceRotation();
        void AdjustPositionOfWindowAfterRotated(Window window);
    }
}
