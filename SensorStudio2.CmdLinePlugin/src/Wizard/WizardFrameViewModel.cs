/*
 * Builds a wizard's page sequence from the start mode in the supplied wizard data and exposes
 * Next, Previous and Finish commands for a view to bind to. Each page view model is given the
 * shared wizard data and this frame. Navigation is passed on to the current page's OnNext and
 * OnPrevious, and the frame reports CurrentPage changes through PropertyChanged. Finishing runs
 * the current page's finish step and then raises CloseRequest.
 */
using Cinch;
using CommonServiceLocator;
using MelmeNix.Application.Services;
using SensorStudio2.CmdLinePlugin.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace SensorStudio2.CmdLinePlugin.Wizard
{
    public class WizardFrameViewModel : INotifyPropertyChanged, IWizardFrameViewModel
    {
        public WizardFrameViewModel(WizardData wizardData)
        {
            // Pages must be built first, because the starting page is taken from its first entry.
            SetupWizardPages(wizardData);

            // The start depends on the mode. New and EmptyTemplate start on the welcome page,
            // TemplateWithCommDtm on device selection, and TemplateWithCommAndDeviceDtm on comm
            // configuration. The invalid-template modes start on the error-marked final page.
            CurrentPage = Pages.FirstOrDefault();

            // Next is enabled only when a current page exists and that page reports CanNext.
            NextCommand = new SimpleCommand<object, object>(
                o => CurrentPage != null && CurrentPage.CanNext,
                o => HandleNext());

            PreviousCommand = new SimpleCommand<object, object>(
                o => CurrentPage.PreviousPage != null,
                o => HandlePrevious());

            // Finish is enabled only on the final page type, so the error-only wizard can still be
            // finished and closed.
            FinishCommand = new SimpleCommand<object, object>(
                o => CurrentPage is FinalPageViewModel,
                o => HandleFinish());
        }

        public ICommand NextCommand { get; }

        public ICommand PreviousCommand { get; }

        public ICommand FinishCommand { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised after finishing so the hosting view can close itself.
        /// </summary>
        public event EventHandler CloseRequest;

        private PageViewModel _currentPage;

        private void SetupWizardPages(WizardData wizardData)
        {
            var page0 = new WelcomePageViewModel(wizardData, this);
            // Resolved through the global service locator, so the locator must be configured
            // before the frame is constructed; only the device selection page receives it.
            var deviceService = ServiceLocator.Current.GetInstance<IFDTCONTAINERService>();
            var page1 = new DeviceDtmSelectionPageViewModel(wizardData, this, deviceService);
            var page2 = new CommDtmSelectionPageViewModel(wizardData, this);
            var page3 = new CommDtmConfigPageViewModel(wizardData, this);
            var page4 = new FinalPageViewModel(wizardData, this);

            switch (wizardData.StartWizardMode)
            {
                case StartWizardModes.New:
                case StartWizardModes.EmptyTemplate:
                    Pages = new List<PageViewModel> { page0, page1, page2, page3, page4 };
                    page0.SetNextPage(page1);
                    page3.SetNextPage(page4);
                    break;

                // The comm selection page is left out, so device selection links straight to comm
                // configuration: page1, then page3, then page4.
                case StartWizardModes.TemplateWithCommDtm:
                    Pages = new List<PageViewModel> { page1, page3, page4 };
                    page1.SetNextPage(page3);
                    page3.SetNextPage(page4);
                    break;

                case StartWizardModes.TemplateWithCommAndDeviceDtm:
                    Pages = new List<PageViewModel> { page3, page4 };
                    page3.SetNextPage(page4);
                    break;

                case StartWizardModes.InvalidTemplateWithMultipleCommDtm:
                case StartWizardModes.InvalidTemplateWithMultipleDeviceDtm:
                case StartWizardModes.InvalidTemplateWithNonIxmerixDtm:
                    // Returns instead of breaking, because the helper replaces Pages with a list
                    // holding only the final page.
                    SetupFinalPageWithInvalidTemplate(page4, wizardData.StartWizardMode);
                    return;
            }
        }

        /// <summary>
        /// Turns the final page into an error page with a localized title and message chosen by the
        /// invalid mode.
        /// </summary>
        private void SetupFinalPageWithInvalidTemplate(PageViewModel finalPage, StartWizardModes invalidTemplateMode)
        {
            finalPage.HasError = true;
            finalPage.Title = LocalizationHelper.GetString("FinalPageWithInvalidTemplateTitle");
            string errorMessageKey;

            switch (invalidTemplateMode)
            {
                case StartWizardModes.InvalidTemplateWithMultipleCommDtm:
                    errorMessageKey = "Invalid_Template_With_MultiCommDTMs_Error_Message";
                    break;
                case StartWizardModes.InvalidTemplateWithMultipleDeviceDtm:
                    errorMessageKey = "Invalid_Template_With_MultiDeviceDTMs_Error_Message";
                    break;
                case StartWizardModes.InvalidTemplateWithNonIxmerixDtm:
                    errorMessageKey = "Invalid_Template_With_NonIxmerixDTM_Error_Message";
                    break;
                // Any other mode falls back to a generic localized error key.
                default:
                    errorMessageKey = "FinalPageWithErrorTitle";
                    break;
            }

            finalPage.Error = LocalizationHelper.GetString(errorMessageKey);
            Pages = new List<PageViewModel>
            {
                finalPage
            };
        }

        private void HandleFinish()
        {
            // The page's finish step runs before the close request, so it completes while the
            // frame is still open.
            CurrentPage?.OnFinish();
            OnCloseRequest();
        }

        private void HandlePrevious()
        {
            CurrentPage?.OnPrevious();
        }

        private void HandleNext()
        {
            CurrentPage?.OnNext();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnCloseRequest()
        {
            CloseRequest?.Invoke(this, EventArgs.Empty);
        }

        public PageViewModel CurrentPage
        {
            get { return _currentPage; }
            set
            {
                // Raises PropertyChanged only when a different page object is assigned, so
                // re-assigning the same page sends no notification.
                if (_currentPage != value)
                {
                    _currentPage = value;
                    OnPropertyChanged(nameof(CurrentPage));
                }
            }
        }

        /// <summary>
        /// Set only during setup, either to the mode's page list or to the single error page.
        /// </summary>
        public IList<PageViewModel> Pages { get; private set; }
    }
}
