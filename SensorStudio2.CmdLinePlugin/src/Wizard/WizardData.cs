namespace SensorStudio2.CmdLinePlugin.Wizard
{
    using MelmeNix.Runtime;

    /// <summary>
    /// State shared by all wizard pages: the chosen DTMs, their project IDs and the start mode.
    /// </summary>
    public class WizardData
    {
        public WizardData(ITypeInfoProviderFdt1 commDtmInTemplate, ITypeInfoProviderFdt1 deviceDtmInTemplate)
        {
            SelectedDeviceDtm = deviceDtmInTemplate;
            SelectedCommDtm = commDtmInTemplate;
            // A communication DTM alone gives TemplateWithCommDtm, and one with a device DTM gives
            // TemplateWithCommAndDeviceDtm. Without a communication DTM, the mode keeps the enum's default.
            if (SelectedCommDtm != null)
            {
                StartWizardMode = SelectedDeviceDtm == null
                    ? StartWizardModes.TemplateWithCommDtm
                    : StartWizardModes.TemplateWithCommAndDeviceDtm;
            }
        }

        public WizardData(StartWizardModes startWizardMode)
        {
            StartWizardMode = startWizardMode;
        }

        public ITypeInfoProviderFdt1 SelectedCommDtm { get; set; }

        public ITypeInfoProviderFdt1 SelectedDeviceDtm { get; set; }

        public string DeviceDtmId { get; set; }

        public string CommunicationDtmId { get; set; }

        public StartWizardModes StartWizardMode { get; }
    }
}
