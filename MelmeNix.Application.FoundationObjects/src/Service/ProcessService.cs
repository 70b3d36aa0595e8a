/*
 * Starts a new instance of the running executable for a project, passing the project, import file,
 * role, password and the current main window's size, position and state on its command line. The
 * new window is placed 21 units right of and below the current one, unless that would leave the
 * screen, in which case it starts at the top-left corner of the working area of the main window's
 * screen. The constructor needs the desktop frame's main window to exist, because it reads its
 * handle and the screen DPI.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using MelmeNix.Application.Infrastructure;
using CommonServiceLocator;
using MelmeNix.Application.FoundationObjects.WinApi;

namespace MelmeNix.Application.FoundationObjects.Service
{
    public class ProcessService
    {
        private readonly ICommandLineArgsManager _commandLineArgsManager;
        private readonly IDesktopFrameManager _desktopFrameManager;
        private readonly Window _mainWindow;
        private readonly Screen _workingScreen;

        public ProcessService(ICommandLineArgsManager commandLineArgsManager)
        {
            _commandLineArgsManager = commandLineArgsManager;
            _desktopFrameManager = ServiceLocator.Current.GetInstance<IDesktopFrameManager>();
            _mainWindow = _desktopFrameManager.MainWindow.Window;
            // The screen is captured once here, so later moves of the main window to another
            // monitor are not reflected.
            _workingScreen = Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(_mainWindow).Handle);
            int dpiX = WinApi.Utilities.DpiForX;
            int dpiY = WinApi.Utilities.DpiForY;
            // Scale factors from WPF device-independent units to pixels: 144 dpi gives 1.5, 96 dpi
            // gives 1.0.
            dx = dpiX / 96.0; dy = dpiY / 96.0;
        }

        public void StartApplicationForProject(StartApplicationArguments startApplicationArguments)
        {
            var commandLineArgs = new CommandLineArgs
            {
                IsShowSplashScreen = true,
                ProjectFileToBeOpened = startApplicationArguments.ProjectPath,
                XmlFileToBeImported = startApplicationArguments.ImportingFilePath,
                New = startApplicationArguments.NewProject,
                UserRole = startApplicationArguments.UserRole,
                Password = startApplicationArguments.Password,
                IsFromOldProcess = startApplicationArguments.IsFromOldProcess,
                WindowSize = GetCurrentWindowSize(),
                WindowStartupLeft = GetCurrentWindowLeft(),
                WindowStartupTop = GetCurrentWindowTop(),
                WindowState = GetCurrentWindowState(),
                IsEditingProjectTemplate = startApplicationArguments.IsEditingProjectTemplate
            };
            StartApplication(commandLineArgs);
        }

        double dx;
        double dy;
        private double LeftAdded = 21;
        private double TopAdded = 21;
        /// <summary>
        /// The working area is in pixels and is divided by dx to give the WPF units used for Left.
        /// </summary>
        private double GetCurrentWindowLeft()
        {
            return NewWindowOutOfScreen()
                ? _workingScreen.WorkingArea.X / dx
                : _mainWindow.Left + LeftAdded;
        }

        private Size GetCurrentWindowSize()
        {
            return new Size(_mainWindow.ActualWidth, _mainWindow.ActualHeight);
        }

        private WindowState GetCurrentWindowState()
        {
            return _mainWindow.WindowState;
        }

        private double GetCurrentWindowTop()
        {
            return NewWindowOutOfScreen()
                ? _workingScreen.WorkingArea.Y / dy
                : _mainWindow.Top + TopAdded;
        }

        /// <summary>
        /// Converts the window's right and bottom edges to pixels and adds the offset. For example
        /// Left 1000, width 900 and dx 1.0 give 1921, which exceeds a primary working area 1920
        /// wide, so the new window is placed at the corner. On a secondary screen the limits are
        /// the summed widths and heights of all screens.
        /// </summary>
        private bool NewWindowOutOfScreen()
        {
            var maxWith = Screen.AllScreens.Sum(x => x.WorkingArea.Width);
            var maxHeight = Screen.AllScreens.Sum(x => x.WorkingArea.Height);
            var maxLeft = (_mainWindow.Left + _mainWindow.ActualWidth) * dx + LeftAdded;
            var maxTop = (_mainWindow.Top + _mainWindow.ActualHeight) * dy + TopAdded;
            if(_workingScreen.Primary)
                return maxLeft > _workingScreen.WorkingArea.Width || maxTop > _workingScreen.WorkingArea.Height;
            else
                return maxLeft > maxWith || maxTop > maxHeight;
        }

        /// <summary>
        /// The Process object is not kept, so the caller neither waits for nor tracks the new
        /// instance; standard input and output are redirected, which requires UseShellExecute
        /// false.
        /// </summary>
        private void StartApplication(CommandLineArgs commandLineArgs)
        {
            Assembly assembly = Assembly.GetEntryAssembly();
            var process = new Process();
            var entryAssemblyFile = new FileInfo(assembly.Location);
            var startInfo = new ProcessStartInfo(entryAssemblyFile.FullName)
            {                
                Arguments = _commandLineArgsManager.BuildCommandLine(commandLineArgs),
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            process.StartInfo = startInfo;
            process.Start();
        }

    }
}
