/*
 * Hosts content in DtmGuiHost, either a WPF element or a WinForms control, next to separate action
 * and status areas. A WinForms child goes into a WindowsFormsHost: when Sizable it is docked to
 * fill, otherwise it sits in an auto-scrolling panel sized to its preferred size. The child stays
 * hidden until a one-shot 100 ms timer shows it. On load, and 200 ms after each application
 * activation, the native child windows of the hosted content are walked and one of them receives
 * foreground and keyboard focus.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using System.Windows.Interop;
using ActiproSoftware.Windows.Controls.Ribbon;
using MelmeNix.Application.FoundationObjects.WinApi;
using Timer = System.Windows.Forms.Timer;
using System.Threading.Tasks;
using System.Threading;

namespace MelmeNix.Application.Presentations
{
    /// <summary>
    /// Logique d'interaction pour WpfEnvironmentUC.xaml
    /// </summary>
    public partial class WpfEnvironmentUC : IDisposable
    {
        private WindowsFormsHost _winformHost;
        private UIElement _uiElement;
        
        private System.Windows.Forms.Control _winFormChild;
        private Timer _timer;
        private double _dx;
        private double _dy;
        private System.Windows.Application _application;

        /// <summary>
        /// Initializes a new instance of the <see cref="WpfEnvironmentUC"/> class.
        /// </summary>
        public WpfEnvironmentUC()
        {
            InitializeComponent();

            // Scale factors relative to the standard 96 DPI. For example, 144 DPI gives 1.5.
            _dx = Utilities.DpiForX / 96.0;
            _dy = Utilities.DpiForY / 96.0;
            // TimerTick stops, disposes and clears this timer on its first tick.
            _timer = new Timer { Interval = 100 };
            Loaded += OnLoaded;
            _timer.Tick += TimerTick;
            _application = System.Windows.Application.Current;
            // This subscription to the application-wide Activated event is removed in Dispose.
            _application.Activated += CurrentOnActivated;
        }

        public bool Sizable { get; set; }
        public bool SupportDotNetActiveX { get; set; }

        /// <summary>
        /// Sets the action area.
        /// </summary>
        /// <param name="control">The control.</param>
        public void AddActionArea(FrameworkElement control)
        {
            ActionAreaHost.Content = control;
        }

        public void AddStatusArea(StatusBar control)
        {
            StatusAreaHost.Content = control;

        }

        public void SetWpfChild(UIElement uiElement)
        {
            // Kept so that OnLoaded can take its native handle when it is an HwndHost.
            _uiElement = uiElement;
            DtmGuiHost.Children.Clear();
            DtmGuiHost.Children.Add(uiElement);
        }

        public void SetWinformChild(System.Windows.Forms.Control control)
        {
            // The setup is queued on the application's dispatcher at Send, the highest priority,
            // so the WinForms control is handled on the UI thread.
            _application.Dispatcher.BeginInvoke(new Action(() =>
            {
                _winFormChild = control;
                var container = control as System.Windows.Forms.ContainerControl;
                if (container != null)
                {
                    // Dpi scaling lets a container control's layout follow the system DPI inside
                    // the host.
                    container.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
                }

                // Kept hidden until TimerTick makes it visible after the host has been placed.
                _winFormChild.Visible = false;
                if (Sizable)
                {
                    SetSizableChild();
                }
                else
                {
                    SetNoneSizableChild();
                }
            }), System.Windows.Threading.DispatcherPriority.Send);
        }

        /// <summary>
        /// Callback shape for EnumChildWindows; returning 0 ends the enumeration.
        /// </summary>
        internal delegate int WindowEnumProc(IntPtr hwnd, IntPtr lparam);


        #region Ole Windows Native Methods
        [DllImport("user32.dll")]
        public static extern int SetForegroundWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        internal static extern bool EnumChildWindows(IntPtr hwnd, WindowEnumProc func, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SetFocus(IntPtr hwnd);
        #endregion


        #region IDisposable Members
        /// <summary>
        /// Performs application-defined tasks associated with
        /// freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Loaded -= OnLoaded;
            _application.Activated -= CurrentOnActivated;
            if (_timer != null)
            {
                _timer.Tick -= TimerTick;
                _timer.Dispose();
            }
            GC.SuppressFinalize(this);
        }
        #endregion

        private void CurrentOnActivated(object sender, EventArgs eventArgs)
        {
            // Runs on a thread-pool task that waits 200 ms before calling OnLoaded. OnLoaded
            // marshals its own work back to the dispatcher, so the native window calls still run
            // on the UI thread.
            Task.Factory.StartNew(new Action(() =>
                                                {
                                                    Thread.Sleep(200);
                                                    OnLoaded(this, null);
                                                }));

        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            _application.Dispatcher.BeginInvoke(new Action(() =>
            {
                var w = Window.GetWindow(this);
                // Nothing is done when the control is not in a window or when that window is a
                // RibbonWindow.
                if (w == null || w is RibbonWindow)
                {
                    return;
                }
                var host = _uiElement as HwndHost;
                // The HwndHost handle is preferred. Otherwise the WinForms child's handle is used,
                // and reading Control.Handle creates the handle if it does not exist yet.
                var hwnd = (host == null) ? IntPtr.Zero : host.Handle;
                if (hwnd == IntPtr.Zero && _winFormChild != null)
                {
                    hwnd = _winFormChild.Handle;
                }
                if (hwnd == IntPtr.Zero)
                {
                    return;
                }

                // Enumeration starts from the hosted content's window. Together with the two
                // callbacks, focus goes to the first window enumerated under the first window
                // enumerated below hwnd.
                EnumChildWindows(hwnd, HandleChild, IntPtr.Zero);

            }), System.Windows.Threading.DispatcherPriority.Send);
        }

        private int HandleChild(IntPtr hwnd, IntPtr lparam)
        {
            EnumChildWindows(hwnd, HandleChild2, IntPtr.Zero);
            // Returning 0 stops after the first enumerated window, so only that window's
            // descendants are searched.
            return 0;
        }

        private int HandleChild2(IntPtr hwnd, IntPtr lparam)
        {
            // The window is brought to the foreground first and then given keyboard focus;
            // HandleChild2 returns 0, so this happens for one window only.
            SetForegroundWindow(hwnd);
            SetFocus(hwnd);
            return 0;
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // Stopping, disposing and clearing the timer makes this handler run a single time.
            _timer.Stop();
            _timer.Dispose();
            _timer = null;

            if (_winFormChild != null)
            {
                _winFormChild.Visible = true;
                // Once the child is visible, the host's layout is updated so that its size is
                // measured again.
                if (Sizable && _winformHost != null)
                {
                    _winformHost.UpdateLayout();
                }
            }
        }

        private void SetSizableChild()
        {
            // Fill docking makes the child follow the host's size.
            _winFormChild.Dock = System.Windows.Forms.DockStyle.Fill;

            _winformHost = new WindowsFormsHost();
            _winformHost.Child = _winFormChild;

            DtmGuiHost.Children.Clear();
            DtmGuiHost.Children.Add(_winformHost);
            // Starts the delayed show in TimerTick.
            _timer.Start();
        }

        private void SetNoneSizableChild()
        {
            var preferredSize = _winFormChild.PreferredSize;
            // A zero preferred width or height falls back to the current Size. For example, a
            // PreferredSize of 0x300 means Size is used instead.
            if (preferredSize.Height == 0 || preferredSize.Width == 0)
            {
                preferredSize = _winFormChild.Size;
            }

            // Add the panel to set auto scroll properties & to cover host wpf dock panel
            var panel = new System.Windows.Forms.Panel();
            panel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            panel.AutoScroll = true;
            // Scrollbars appear when the host is smaller than this size. A preferred size of
            // 600x400 inside a 500x300 area shows both scrollbars.
            panel.AutoScrollMinSize = preferredSize;
            panel.Controls.Clear();
            panel.Controls.Add(_winFormChild);
            _winformHost = new WindowsFormsHost();
            _winformHost.Child = panel;

            DtmGuiHost.Children.Clear();
            DtmGuiHost.Children.Add(_winformHost);
            // Starts the delayed show in TimerTick.
            _timer.Start();
        }
    }
}
