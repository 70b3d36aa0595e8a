/*
 * Provides display information for window placement. It supplies a window's device-pixel transform
 * matrices, a portrait check on the working screen, and a display-settings-changed event. It also
 * repositions a window after screen rotation. That repositioning converts the window's WPF size
 * and position into device pixels, clamps them to the primary screen, and converts the result back
 * to WPF units.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using MelmeNix.Application.Services;
namespace MelmeNix.Application.Infrastructure.Utility
{
    [Export(typeof(ISystemInfoProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SystemInfoProvider : ISystemInfoProvider
    {
        private readonly IWindowPositionService _windowPositionService;

        [ImportingConstructor]
        public SystemInfoProvider(IWindowPositionService windowPositionService)
        {
            _windowPositionService = windowPositionService;
        }

        /// <summary>
        /// Initialized with an empty delegate so that raising the event never needs a null check,
        /// even without subscribers.
        /// </summary>
        public event EventHandler SystemDisplaySettingsChanged = delegate { };

        public void RaiseSystemDisplaySettingsChanged()
        {
            SystemDisplaySettingsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// After a rotation, checks and adjusts the position of the application window
        /// to prevent overflow from the whole screen in physical pixels.
        /// </summary>                
        public Point GetNewPositionAfterRotate(Window window)
        {
            // Primary screen bounds are in physical pixels, which is why the window values are
            // transformed to device units before being compared with them.
            var height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            var width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            // The device transform is Identity when the window has no presentation source yet, in
            // which case WPF units are used unchanged.
            var matrix = GetMatrix(window);

            //Calculate the new resolution's size after rotate
            var newWidth = matrix.M11 * window.ActualWidth;
            var newHeight = matrix.M22 * window.ActualHeight;
            //Calculate the new resolution's position after rotate, but ignoring the overflow state.
            var newLeft = window.Left < 0 ? 0 : window.Left * matrix.M11;
            var newTop = window.Top < 0 ? 0 : window.Top * matrix.M22;

            //Check and adjust new resolution's position to prevent overflow condition.
            if (newWidth + newLeft > width)
            {
                // Example at 150% scaling (M11 = 1.5): ActualWidth 800 gives 1200 device pixels
                // and Left 1000 gives 1500. On a 2560-pixel-wide screen, 2700 overflows, so
                // newLeft becomes 1360, which converts back to about 906.7 WPF units.
                newLeft = width - newWidth;
            }
            if (newHeight + newTop > height)
            {
                // Vertical counterpart of the horizontal clamp, using M22 and the screen height.
                newTop = height - newHeight;
            }
            var point = new Point(newLeft, newTop);
            // Converts the clamped device-pixel point back into WPF units with the composition
            // target's TransformFromDevice.
            return RealPixelsToWpf(window, point);
        }

        public Matrix GetMatrix()
        {
            // Uses the current main window from the desktop frame manager, resolved through the
            // service locator.
            var window = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDesktopFrameManager>().CurrentMainWindow;
            return GetMatrix(window);
        }

        private Matrix GetMatrix(Window window)
        {
            return GetMatrixFromVisual(window, true);
        }

        public bool IsPortraitModel()
        {
            var currentScreen = _windowPositionService.GetWindowWorksScreen();
            // Compares the height and width of the working area of the screen reported by the
            // window position service; a square area counts as not portrait.
            return currentScreen.WorkingArea.Height > currentScreen.WorkingArea.Width;
        }

        /// <summary>
        /// Returns TransformToDevice when toDevice is true and TransformFromDevice otherwise. It
        /// returns Identity when the visual is not connected to a presentation source or has no
        /// composition target. The method is virtual, so a derived class can supply its own matrix.
        /// </summary>
        protected virtual Matrix GetMatrixFromVisual(Visual visual, bool toDevice)
        {
            var source = PresentationSource.FromVisual(visual);
            if (source == null)
            {
                return Matrix.Identity;
            }
            if (source.CompositionTarget != null)
            {
                return toDevice ? source.CompositionTarget.TransformToDevice : source.CompositionTarget.TransformFromDevice;
            }
            else
            {
                return Matrix.Identity;
            }
        }

        private Point RealPixelsToWpf(Window window, Point point)
        {
            var matrix = GetMatrixFromVisual(window, false);
            return matrix.Transform(point);
        }
    }
}
