/*
 * Resolves the view model behind whichever tool window the windows manager reports as active, and
 * caches it per window. The getter reads the active window and reuses the cached result while that
 * window is unchanged. Otherwise it walks from the window content to the content control's child
 * element and then to that element's DataContext.
 */
namespace MelmeNix.Application.ApplicationViews.Service
{
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;

    using MelmeNix.Application.ApplicationViews.ServiceInterface;
    using MelmeNix.Application.Infrastructure;

    /// <summary>
    /// Provides the capability to manage the active ViewModel.
    /// </summary>
    [Export(typeof(IActiveViewModelManager))]
    public class ActiveViewModelManager : IActiveViewModelManager
    {
        private readonly IWindowsManagerService _windowsManagerService;

        /// <summary>
        /// Last window resolved; compared with Equals to decide whether the cached view model can
        /// be reused.
        /// </summary>
        private IToolWindow _activeWindow;
        private INotifyPropertyChanged _activeViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveViewModelManager"/> class.
        /// </summary>
        /// <param name="windowsManagerService">The windows manager service.</param>
        [ImportingConstructor]
        public ActiveViewModelManager(IWindowsManagerService windowsManagerService)
        {
            _windowsManagerService = windowsManagerService;
        }

        /// <summary>
        /// Gets the active ViewModel.
        /// </summary>
        /// <value>The active ViewModel.</value>
        public INotifyPropertyChanged ActiveViewModel
        {
            get { return GetActiveViewModel(); }
        }

        private INotifyPropertyChanged GetActiveViewModel()
        {
            // No active window gives null but keeps the cache, so returning to the same window
            // reuses its earlier result.
            if (_windowsManagerService.ActiveWindow == null)
            {
                return null;
            }

            if (_windowsManagerService.ActiveWindow.Equals(_activeWindow))
            {
                return _activeViewModel;
            }

            // The window is stored before the content checks, so a null outcome for it is cached
            // as well and repeated without walking the content again.
            _activeWindow = _windowsManagerService.ActiveWindow;

            if (_activeWindow.WindowContent is DtmDocumentWindow)
            {
                _activeViewModel = null;
                return _activeViewModel;
            }

            var contentControl = _activeWindow.WindowContent as ContentControl;
            if (contentControl == null)
            {
                _activeViewModel = null;
                return _activeViewModel;
            }

            var content = contentControl.Content as FrameworkElement;
            if (content == null)
            {
                _activeViewModel = null;
                return _activeViewModel;
            }

            // A DataContext that does not implement INotifyPropertyChanged yields null.
            _activeViewModel = content.DataContext as INotifyPropertyChanged;
            return _activeViewModel;
        }
    }
}
