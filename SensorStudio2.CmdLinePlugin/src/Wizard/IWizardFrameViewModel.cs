using System.Collections.Generic;


namespace SensorStudio2.CmdLinePlugin.Wizard
{
    /// <summary>
    /// Interface of the wizard frame <see cref="WizardFrameViewModel"/>.
    /// </summary>
    public interface IWizardFrameViewModel
    {
        #region Properties
        /// <summary>
        /// Gets the current <see cref="PageViewModel"/>.
        /// </summary>
        PageViewModel CurrentPage { get; set; }

        /// <summary>
        /// Gets the collection of <see cref="PageViewModel"/>.
        /// </summary>
        IList<PageViewModel> Pages { get; }
        #endregion
    }
}
