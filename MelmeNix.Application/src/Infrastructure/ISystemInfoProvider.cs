using System;
using System.Windows;
using System.Windows.Media;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Provide additional system information, such as DeviceType, Monitor information...etc
    /// </summary>
    public interface ISystemInfoProvider
    {
        /// <summary>
        /// Raised when system settings info, e.g. like resolution etc is changed. 
        /// </summary>
        event EventHandler SystemDisplaySettingsChanged;

        /// <summary>
        /// Gets a value indicating whether the Surface functinality is supported and the 
        /// screen orientation of Surface is Portrait mode.
        /// </summary>
        /// <returns>True if screen orientation is Portrait mode, otherwise false</returns>
        bool IsPortraitModel();


        /// <summary>
        /// Returns the window's new position after the screen rotates.
        /// </summary>
        Point GetNewPositionAfterRotate(Window window);

        /// <summary>
        /// Returns a WPF transform Matrix.
        /// </summary>
        Matrix GetMatrix();

        /// <summary>
        /// Lets callers raise SystemDisplaySettingsChanged themselves.
        /// </summary>
        void RaiseSystemDisplaySettingsChanged();
    }
}
