/*
 * Keeps the two content controls of the shell, the start-view host and the main-view host, and
 * switches their visibility. Each view is resolved from the service locator only the first time
 * its container is shown or initialized while empty; existing Content is never replaced. The
 * windows manager's CanGoToStartView flag is kept in step: cleared on registration and set again
 * whenever the start view is shown. RegisterShellContainer has to run before the other methods,
 * which use the containers without null checks.
 */
namespace MelmeNix.Application.WindowsManagement.Service
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using CommonServiceLocator;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.WindowsManagement.Views;

    [Export(typeof(IShellContentController))]
    public class ShellContentController : IShellContentController
    {
        #region Fields

        private readonly IWindowsManagerService _windowsManagerService;

        #endregion Fields

        #region Constructors

        [ImportingConstructor]
        public ShellContentController(IWindowsManagerService windowsManagerService)
        {
            _windowsManagerService = windowsManagerService;
        }

        #endregion Constructors

        #region Properties

        public ContentControl StartViewContainer { get; private set; }

        public ContentControl MainViewContainer { get; private set; }

        #endregion Properties

        #region Events

        /// <summary>
        /// The empty-delegate initializer lets ShowMainView raise the event without a null check.
        /// </summary>
        public event EventHandler MainViewDisplayed = (_, __) => { };

        #endregion Events

        #region Methods

        public void RegisterShellContainer(ContentControl startViewContainer, ContentControl mainViewContainer)
        {
            StartViewContainer = startViewContainer;
            MainViewContainer = mainViewContainer;
            //  Once register, WelcomeView is hidden.So, at this time, cannot go to the WelcomeView.
            _windowsManagerService.CanGoToStartView = false;
        }

        public void HideMainView()
        {
            // Collapsing keeps the content and its view instance, so a later show reuses them.
            MainViewContainer.Visibility = Visibility.Collapsed;
        }

        public void HideStartView()
        {
            StartViewContainer.Visibility = Visibility.Collapsed;
        }

        public void ShowMainView()
        {
            if (MainViewContainer.Content == null)
            {
                // The main view is resolved only while the container is empty, so repeated shows
                // keep the same view instance.
                MainViewContainer.Content = ServiceLocator.Current.GetInstance<IMainView>();
            }

            MainViewContainer.Visibility = Visibility.Visible;
            // Raised on every call after the container becomes visible, including calls where it
            // was already visible.
            MainViewDisplayed(this, EventArgs.Empty);
        }

        public void ShowStartView()
        {
            if (StartViewContainer.Content == null)
            {
                StartViewContainer.Content = ServiceLocator.Current.GetInstance<IStartView>();
            }

            StartViewContainer.Visibility = Visibility.Visible;
            // Only showing the start view sets the flag back; neither hide method touches it.
            _windowsManagerService.CanGoToStartView = true;
        }

        /// <summary>
        /// Fills the container without changing its visibility, so the view can be created before
        /// it is shown.
        /// </summary>
        public void InitializeMainViewContent()
        {
            if (MainViewContainer.Content == null)
            {
                MainViewContainer.Content = ServiceLocator.Current.GetInstance<IMainView>();
            }
        }

        public void InitializeStartViewContent()
        {
            if (StartViewContainer.Content == null)
            {
                StartViewContainer.Content = ServiceLocator.Current.GetInstance<IStartView>();
            }
        }

        #endregion
    }
}
