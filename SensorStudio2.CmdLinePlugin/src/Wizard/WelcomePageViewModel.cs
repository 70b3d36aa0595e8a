/*
 * First wizard page; Next is enabled from the start, and in standard mode loading it creates a new
 * project.
 */
namespace SensorStudio2.CmdLinePlugin.Wizard
{
    using MelmeNix.Application.Services;
    using CommonServiceLocator;

    internal class WelcomePageViewModel : PageViewModel
    {
        public WelcomePageViewModel(WizardData wizardData, IWizardFrameViewModel wizardFrame)
            : base(typeof(WelcomePage), wizardData, wizardFrame)
        {
            CanNext = true;
        }

        protected override string PageTitleResourceKey => "WelcomePageTitle";

        protected override void OnPageControlLoaded()
        {
            // Because the base marks the page initialized after an error-free load, returning to
            // this page does not create another project.
            if (WizardData.StartWizardMode == StartWizardModes.StandardMode)
            {
                ServiceLocator.Current.GetInstance<IProjectOperationService>().CreateNewProject();
            }
        }
    }
}
