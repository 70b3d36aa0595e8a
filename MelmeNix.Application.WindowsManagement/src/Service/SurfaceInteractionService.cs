/*
 * Adjusts the layout when the display is rotated. StartMonitorSurfaceRotation applies portrait
 * layout if the display is already portrait, then subscribes to the system info provider's
 * display-settings change event. Each change queues Rotate on a thread-pool thread. Rotate waits
 * briefly, posts a portrait or landscape layout switch to the UI dispatcher at ContextIdle
 * priority, and raises SurfaceDisplayChanged. AdjustPositionOfWindowAfterRotated separately moves
 * a given window to the position the provider computes.
 */
namespace MelmeNix.Application.WindowsManagement.Service
{
    using System;
    using System.ComponentModel.Composition;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using MelmeNix.Application.Infrastructure;

    /// <summary>
    /// Service class represents surface runtime hardware actions, When there are rotation action happening, related
    /// window widgets will be readjust.
    /// </summary>
    [Export(typeof(ISurfaceInteractionService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SurfaceInteractionService : ISurfaceInteractionService
    {
        #region Fields    

        private readonly ILayoutController _layoutController;
        private readonly ISystemInfoProvider _systemInfoProvider;

        #endregion Fields        

        #region Events

        /// <summary>
        /// Raised from the thread-pool thread running Rotate, possibly before the queued layout
        /// switch has run, so handlers that touch UI have to marshal themselves.
        /// </summary>
        public event EventHandler SurfaceDisplayChanged = (_, __) => { };

        #endregion Events

        #region Constructors

        [ImportingConstructor]
        public SurfaceInteractionService(ILayoutController layoutController, ISystemInfoProvider systemInfoProvider)
        {           
            _layoutController = layoutController;
            _systemInfoProvider = systemInfoProvider;            
        }

        #endregion Constructors           

        #region Methods

        public void AdjustPositionOfWindowAfterRotated(Window window)
        {
            // BeginInvoke returns at once; the new position is computed only when the dispatcher
            // runs the action.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                 new Action(() =>
                 {
                     var position = _systemInfoProvider.GetNewPositionAfterRotate(window);
                     window.Left = position.X;
                     window.Top = position.Y;
                 }));
        }

        /// <summary>
        /// Each call adds the handler again, so after two calls every display change runs Rotate
        /// twice.
        /// </summary>
        public void StartMonitorSurfaceRotation()
        {
            if (_systemInfoProvider.IsPortraitModel())
            {
                _layoutController.SetSurfaceRunInPortrait();
            }

            // The property values have changed. When 'DisplayParameter' rotated, this changed event will triggered.
            _systemInfoProvider.SystemDisplaySettingsChanged += DisplaySettingsChanged;
        }
        
        private void Rotate()
        {
            // Give time to settle.
            Thread.Sleep(50);

            // The 50 ms pause runs on the pool thread, so the UI thread is not blocked while the
            // display settles.
            System.Windows.Application.Current.Dispatcher.BeginInvoke( 
                new Action(
                    () =>
                    {
                        if (_systemInfoProvider.IsPortraitModel())
                        {
                            _layoutController.SetSurfaceRunInPortrait();
                        }
                        else
                        {
                            _layoutController.SetSurfaceRunInLandscape();
                        }
                    }),
                DispatcherPriority.ContextIdle);
            
            SurfaceDisplayChanged(this, EventArgs.Empty);
        }

        private void DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Handing off to the thread pool keeps the sleep in Rotate off whatever thread raised
            // the settings event.
            ThreadPool.QueueUserWorkItem((state) => Rotate());
        }

        #endregion Methods
    }
}
