/*
 * Hosts the current wizard page inside a border, bound through the Page dependency property. Each
 * change to Page first unloads and removes the shown control. It then creates a fresh control of
 * the page's PageControlType and lets the view model load. Finally it shows either that control or
 * a shared error page bound to the same view model. The old page therefore gets
 * PageControlUnloaded before the new one gets PageControlLoaded.
 */
namespace SensorStudio2.CmdLinePlugin.Wizard
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PageViewerControl.xaml
    /// </summary>
    public partial class PageViewerControl : UserControl
    {
        /// <summary>
        /// A single error page instance is reused for every page that reports an error; only its
        /// DataContext changes.
        /// </summary>
        private readonly ErrorPage _errorPage = new ErrorPage();

        static PageViewerControl()
        {
            // One-way by default with a null default value, so an unset Page shows nothing.
            var metaData = new FrameworkPropertyMetadata(PagePropertyChangedCallback)
                               {
                                   BindsTwoWayByDefault = false,
                                   DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged,
                                   DefaultValue = null
                               };
            // Assigns the private static PageProperty field; every change of Page then goes
            // through PagePropertyChangedCallback.
            PageProperty = DependencyProperty.Register(
                "Page", typeof(PageViewModel), typeof(PageViewerControl), metaData);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageViewerControl" /> class.
        /// </summary>
        public PageViewerControl()
        {
            this.InitializeComponent();
        }

        public PageViewModel Page
        {
            get => (PageViewModel)GetValue(PageProperty);

            set => SetValue(PageProperty, value);
        }

        /// <summary>
        /// Called when [page changed].
        /// </summary>
        private static void PagePropertyChangedCallback(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            var pageViewControl = source as PageViewerControl;
            if (pageViewControl == null)
            {
                return;
            }

            pageViewControl.HandlePagePropertyChanged();
        }

        private void HandlePagePropertyChanged()
        {
            // Clearing first means a null Page leaves the border empty.
            ClearPage();

            if (Page != null)
            {
                LoadPage(Page);
            }
        }

        private static readonly DependencyProperty PageProperty;
        /// <summary>
        /// Loads the page.
        /// </summary>
        private void LoadPage(PageViewModel page)
        {
            if (page == null)
            {
                return;
            }

            var pageControlType = page.PageControlType;
            if (pageControlType == null)
            {
                return;
            }

            FrameworkElement pageControl = null;
            try
            {
                // Any failure to construct the control is swallowed and leaves the border empty,
                // since the previous control was already cleared.
                pageControl = Activator.CreateInstance(pageControlType) as FrameworkElement;
            }
            catch (Exception)
            {
            }

            if (pageControl == null)
            {
                return;
            }

            // The view model loads only after its control exists. If loading sets HasError, the
            // created control is dropped and the error page is shown instead.
            page.PageControlLoaded();
            if (page.HasError)
            {
                _errorPage.DataContext = page;
                _border.Child = _errorPage;
                return;
            }

            pageControl.DataContext = page;
            _border.Child = pageControl;
        }

        /// <summary>
        /// Clears the page.
        /// </summary>
        private void ClearPage()
        {
            var pageControl = _border.Child;
            if (pageControl == null)
            {
                return;
            }

            _border.Child = null;

            var pageControlAsFrameworkElement = pageControl as FrameworkElement;
            if (pageControlAsFrameworkElement != null)
            {
                // The view model is recovered from the removed control's DataContext, so the error
                // page also triggers PageControlUnloaded for the page it displayed.
                var page = pageControlAsFrameworkElement.DataContext as PageViewModel;
                page?.PageControlUnloaded();

                pageControlAsFrameworkElement.DataContext = null;
                // The control is disposed, if it implements IDisposable, only after its
                // DataContext is detached.
                var disposable = pageControlAsFrameworkElement as IDisposable;
                disposable?.Dispose();
            }
        }
    }
}
