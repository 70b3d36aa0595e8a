/*
 * Base for wizard pages. It holds the shared WizardData and frame, the page title, error state,
 * Next enablement and links to the previous and next pages, raising PropertyChanged for bindings.
 * PageViewerControl calls PageControlLoaded and PageControlUnloaded as it swaps pages; a subclass
 * fills in OnPageControlLoaded and may set HasError there. Navigation follows links: SetNextPage
 * also sets the back link on the target, and OnNext or OnPrevious only assign the linked page to
 * the frame's CurrentPage.
 */
namespace SensorStudio2.CmdLinePlugin.Wizard
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using SensorStudio2.CmdLinePlugin.Helpers;

    public abstract class PageViewModel : INotifyPropertyChanged
    {
        private string _title;
        private bool _canNext;
        private PageViewModel _nextPage;
        private PageViewModel _previousPage;
        private bool _hasError;
        private string _error;

        protected PageViewModel(Type pageControlType, WizardData wizardData, IWizardFrameViewModel wizardFrame)
        {
            WizardFrame = wizardFrame;
            PageControlType = pageControlType;
            WizardData = wizardData;
        }

        protected IWizardFrameViewModel WizardFrame { get; private set; }

        /// <summary>
        /// Set only by PageControlLoaded after a load without error and never reset, so later loads
        /// skip initialization.
        /// </summary>
        protected bool Initialized { get; private set; }

        /// <summary>
        /// Gets the title resource key.
        /// </summary>
        protected abstract string PageTitleResourceKey { get; }

        /// <summary>
        /// Virtual so a page can restore more state, such as a title; OnPrevious calls it before
        /// leaving.
        /// </summary>
        protected virtual void ResetError()
        {
            HasError = false;
            Error = string.Empty;
        }

        /// <summary>
        /// Call this when page gets loaded.
        /// </summary>
        public void PageControlLoaded()
        {
            if (Initialized)
            {
                return;
            }

            OnPageControlLoaded();

            // Initialized stays false when OnPageControlLoaded reports an error, so showing the
            // page again retries the load.
            if (!HasError)
            {
                Initialized = true;
            }
        }

        /// <summary>
        /// Call this when page gets unloaded.
        /// </summary>
        public virtual void PageControlUnloaded()
        {
        }

        /// <summary>
        /// Called when [page control loaded].
        /// </summary>
        protected virtual void OnPageControlLoaded()
        {
        }

        /// <summary>
        /// Gets the the type of the page control.
        /// </summary>
        /// <value>
        /// The type of the page control.
        /// </value>
        public Type PageControlType { get; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title
        {
            get
            {
                // A null or empty title falls back to the localized resource, so setting Title to
                // an empty string restores the default on the next read.
                if (string.IsNullOrEmpty(_title))
                {
                    _title = LocalizationHelper.GetString(PageTitleResourceKey);
                }

                return _title;
            }

            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        public bool HasError
        {
            get => _hasError;
            set
            {
                // Unlike CanNext and Title, HasError and Error raise PropertyChanged on every set,
                // even when the value is unchanged.
                _hasError = value;
                OnPropertyChanged(nameof(HasError));
            }
        }

        public string Error
        {
            get => _error;
            set
            {
                _error = value;
                OnPropertyChanged(nameof(Error));
            }
        }

        /// <summary>
        /// Property to query if the next button should be enabled
        /// </summary>
        public bool CanNext
        {
            get => _canNext;

            set
            {
                if (_canNext != value)
                {
                    _canNext = value;
                    OnPropertyChanged(nameof(CanNext));
                }
            }
        }

        public PageViewModel PreviousPage
        {
            get => _previousPage;

            private set
            {
                _previousPage = value;
                OnPropertyChanged(nameof(PreviousPage));
            }
        }

        public PageViewModel NextPage
        {
            get => _nextPage;

            private set
            {
                _nextPage = value;
                OnPropertyChanged(nameof(NextPage));
            }
        }

        protected WizardData WizardData { get; }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged Members

        /// <summary>
        /// The back link is set on the target, so a page reached through SetNextPage returns here
        /// on OnPrevious. A null target clears NextPage and sets no back link.
        /// </summary>
        public void SetNextPage(PageViewModel nextPage)
        {
            NextPage = nextPage;
            nextPage?.SetPreviousPage(this);
        }

        public void SetPreviousPage(PageViewModel previousPage)
        {
            PreviousPage = previousPage;
        }

        #region Navigation Logic

        public virtual void OnNext()
        {
            // If no next page was linked, the frame receives null.
            WizardFrame.CurrentPage = NextPage;
        }

        public virtual void OnPrevious()
        {
            // The error is cleared before leaving so the page does not show a stale error when
            // revisited.
            ResetError();

            WizardFrame.CurrentPage = PreviousPage;
        }

        public virtual void OnFinish()
        {
        }
        #endregion
    }
}
