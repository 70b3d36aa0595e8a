/*
 * Saves and restores the main window's position and size across sessions, and finds screen
 * positions for centering dialogs and the splash screen. User settings store positions as a pixel
 * rectangle string "X,Y,W,H", while WPF windows work in device-independent units, so every read
 * and write passes through DPI scale factors computed once when the type initializes. A rectangle
 * of all zeros stands for "no saved position" throughout. Instance members use the desktop frame
 * manager's main window; static members work from a saved string or a given window.
 */
namespace MelmeNix.Application.Infrastructure.Service
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows;
    using MelmeNix.Application.FoundationObjects.WinApi;
    using MelmeNix.Application.PersistencyControl;
    using MelmeNix.Application.Services;
    using Point = System.Windows.Point;
    using Rectangle = System.Drawing.Rectangle;
    using Screen = System.Windows.Forms.Screen;

    [Export(typeof(IWindowPositionService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WindowPositionService : IWindowPositionService
    {
        /// <summary>
        /// Pixels per DIP on each axis: 96 DPI gives 1.0 and 144 DPI gives 1.5. The factors are
        /// read only once, so a DPI change while the application runs is not picked up.
        /// </summary>
        private static readonly double _dpiScaleX;
        private static readonly double _dpiScaleY;
        private readonly IDesktopFrameManager _desktopFrameManager;
        private readonly IUserSettings _userSettings;

        static WindowPositionService()
        {
            int dpiX = Utilities.DpiForX;
            int dpiY = Utilities.DpiForY;

            _dpiScaleX = dpiX / 96.0;
            _dpiScaleY = dpiY / 96.0;
        }

        [ImportingConstructor]
        public WindowPositionService(IDesktopFrameManager desktopFrameManager, IUserSettings userSettings)
        {
            _desktopFrameManager = desktopFrameManager;
            _userSettings = userSettings;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Catch general exception here is OK")]
        public static Rectangle GetSavedWindowPosition(string windowStartupPosition)
        {
            // If the calculation fails for any reason we will return a default window rectangle
            var rectangleConverter = new System.Drawing.RectangleConverter();

            try
            {
                // Parses an invariant "X,Y,W,H" string such as "100,50,1200,800"; any parse error
                // yields the all-zero rectangle.
                var rectObject = rectangleConverter.ConvertFromInvariantString(windowStartupPosition);

                if (rectObject != null)
                {
                    return (Rectangle)rectObject;
                }

                return default(Rectangle);
            }
            catch (Exception)
            {
                return default(Rectangle);
            }
        }

        public static Rect GetSavedWindowRect(string windowStartupPosition)
        {
            var rectPos = GetSavedWindowPosition(windowStartupPosition);
            // An all-zero rectangle maps to Rect.Empty instead of a zero-sized rect at the origin.
            return rectPos.IsEmpty ? Rect.Empty : PixelToDip(rectPos);
        }

        public static Point SetSplashScreenPosition(double width, double height, string windowStartupPosition)
        {
            // Center the splash screen in the startup screen
            var screen = GetSavedWindowScreen(windowStartupPosition);
            return GetScreenCenterPosition(screen, width, height);
        }

        public static Rectangle DipToPixel(Rect rect)
        {
            return new Rectangle(DipToPixel(rect.Location), DipToPixel(rect.Size));
        }

        public static System.Drawing.Point DipToPixel(Point point)
        {
            return new System.Drawing.Point(DipToPixelX(point.X), DipToPixelY(point.Y));
        }

        public static System.Drawing.Size DipToPixel(Size size)
        {
            return new System.Drawing.Size(DipToPixelX(size.Width), DipToPixelY(size.Height));
        }

        public static Rect PixelToDip(Rectangle rect)
        {
            return new Rect(PixelToDip(rect.Location), PixelToDip(rect.Size));
        }

        public static Point PixelToDip(System.Drawing.Point point)
        {
            return new Point(PixelToDipX(point.X), PixelToDipY(point.Y));
        }

        public static Size PixelToDip(System.Drawing.Size size)
        {
            return new Size(PixelToDipX(size.Width), PixelToDipY(size.Height));
        }

        public static Screen GetSavedWindowScreen(string windowStartupPosition)
        {
            // Screen.FromRectangle picks the display that holds the largest part of the saved
            // rectangle.
            return Screen.FromRectangle(GetSavedWindowPosition(windowStartupPosition));
        }

        public static Screen GetCurrentWindowScreen(Window window)
        {
            // Left, Top and the actual size are in DIPs, so they are converted to pixels for the
            // screen lookup.
            return Screen.FromRectangle(DipToPixel(GetWindowRect(window)));
        }

        public static Point GetMainWindowCenterDialogTopLeftPoint(double width, double height, string windowStartupPosition, Window window)
        {
            // An open window decides the screen; without one, the saved position decides.
            var screen = window == null ? GetSavedWindowScreen(windowStartupPosition) : GetCurrentWindowScreen(window);
            return GetScreenCenterPosition(screen, width, height);
        }

        public Screen GetWindowWorksScreen()
        {
            var windowRect = GetCurrentWindowPosition();
            var currentScreen = Screen.FromRectangle(windowRect);
            return currentScreen;
        }

        public void SavePostionToUserSetting()
        {
            var windowPosition = GetCurrentWindowPosition();

            // windowposition are not available at this time.  So skip it
            if (windowPosition == default(Rectangle))
            {
                // With no main window the position is all zeros; nothing is written then, so the
                // previously saved settings remain.
                return;
            }

            // Stored in pixels, in the same invariant "X,Y,W,H" form that GetSavedWindowPosition
            // parses back.
            _userSettings.WindowStartupPosition = string.Format(
                CultureInfo.InvariantCulture,
                "{0},{1},{2},{3}",
                windowPosition.X,
                windowPosition.Y,
                windowPosition.Width,
                windowPosition.Height);
            // The state is stored as the WindowState name, such as Maximized.
            _userSettings.WindowStartupState = GetCurrentWindowState();

            _userSettings.Save();
        }

        public void SetMainWindowStartupPosition()
        {
            var window = _desktopFrameManager.MainWindow.Window;
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            var pos = GetSavedWindowPosition(_userSettings.WindowStartupPosition);
            if (pos == default(Rectangle))
            {
                // With no saved position the window is centered on the primary screen.
                // SystemParameters and the window's Width and Height are all in DIPs, so no
                // conversion is needed.
                var workingArea = new Rect(0, 0, SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
                window.Left = (workingArea.Width - window.Width) / 2;
                window.Top = (workingArea.Height - window.Height) / 2;
            }
            else
            {
                var screenRect = Screen.FromRectangle(pos).WorkingArea;
                System.Drawing.Point point;
                // Only the distance of the top-left corner from the working area's origin is
                // compared with the area's size. Example: a working area starting at X 1920 with
                // width 1920, and a saved X of 2000, gives 80, which is within 1920, so the saved
                // corner is kept.
                if (pos.X - screenRect.X <= screenRect.Width && pos.Y - screenRect.Y <= screenRect.Height)
                {
                    point = pos.Location;
                }
                else
                {
                    // use this screen center position as startup position
                    var posX = screenRect.X + (screenRect.Width - pos.Width) / 2;
                    // Otherwise the window is centered on that screen. With the same area, a saved
                    // X of 5000 gives an offset of 3080, which is beyond 1920, so a
                    // 1200-pixel-wide window gets X = 1920 + (1920 - 1200) / 2 = 2280. Both
                    // coordinates are clamped to no less than 0.
                    var posY = screenRect.Y + (screenRect.Height - pos.Height) / 2;
                    point = new System.Drawing.Point(Math.Max(0, posX), Math.Max(0, posY));
                }

                // The chosen point is in pixels and is converted to DIPs before it sets Left and
                // Top.
                var posInDip = PixelToDip(point);
                window.Left = posInDip.X;
                window.Top = posInDip.Y;
            }
        }

        public void SetMainWindowStartupSize()
        {
            var window = _desktopFrameManager.MainWindow.Window;
            var startupPos = GetSavedWindowPosition(_userSettings.WindowStartupPosition);

            if (startupPos != default(Rectangle))
            {
                // Dividing the saved pixel size by the scale gives DIPs: 1800 by 1200 pixels at
                // scale 1.5 becomes 1200 by 800.
                window.Width = startupPos.Width / _dpiScaleX;
                window.Height = startupPos.Height / _dpiScaleY;
            }
        }

        private static Point GetScreenCenterPosition(Screen screen, double width, double height)
        {
            // The working area is converted to DIPs to match width and height, which are in DIPs.
            // Example at scale 1.0: an area of 1920 by 1040 at the origin and a 400 by 300 dialog
            // give (760, 370).
            var workingArea = PixelToDip(screen.WorkingArea);
            var posx = workingArea.X + (workingArea.Width - width) / 2;
            var posy = workingArea.Y + (workingArea.Height - height) / 2;
            return new Point(posx, posy);
        }

        private static Rect GetWindowRect(Window window)
        {
            var point = new Point(window.Left, window.Top);
            // ActualWidth and ActualHeight give the laid-out size, which is zero before the window
            // has been measured.
            var size = new Size(window.ActualWidth, window.ActualHeight);
            return new Rect(point, size);
        }

        private static int DipToPixelX(double pos)
        {
            // Convert.ToInt32 rounds to the nearest integer and sends halves to the even neighbor.
            return Convert.ToInt32(pos * _dpiScaleX);
        }

        private static int DipToPixelY(double pos)
        {
            return Convert.ToInt32(pos * _dpiScaleY);
        }

        private static double PixelToDipX(int pos)
        {
            // The result is rounded to a whole DIP: 1001 pixels at scale 1.5 gives 667.33, which
            // is returned as 667.
            return Convert.ToInt32(pos / _dpiScaleX);
        }

        private static double PixelToDipY(int pos)
        {
            return Convert.ToInt32(pos / _dpiScaleY);
        }

        private Rectangle GetCurrentWindowPosition()
        {
            IMainWindow mainWindow = _desktopFrameManager.MainWindow;

            if (mainWindow == null)
            {
                // Before a main window exists, the all-zero rectangle is returned, which callers
                // treat as no position.
                return default(Rectangle);
            }

            return DipToPixel(GetWindowRect(mainWindow.Window));
        }

        private string GetCurrentWindowState()
        {
            return _desktopFrameManager.MainWindow.Window.WindowState.ToString();
        }
    }
}
