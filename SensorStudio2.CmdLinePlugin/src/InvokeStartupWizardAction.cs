/*
 * Shows the startup wizard for the given WizardData as a modal dialog owned by the application's
 * main window. Execute returns only after the dialog closes.
 */
using System.Windows;
using MelmeNix.Application.Infrastructure;
using SensorStudio2.CmdLinePlugin.Wizard;
using CommonServiceLocator;

namespace SensorStudio2.CmdLinePlugin
{
    internal class InvokeStartupWizardAction
    {
        public void Execute(WizardData wizardData)
        {
            var wizardFrameViewModel = new WizardFrameViewModel(wizardData);
            var wizardFrame = new WizardFrame(wizardFrameViewModel)
            {
                Owner = Application.Current.MainWindow
            };

            wizardFrame.ShowDialog();
        }
    }
}
