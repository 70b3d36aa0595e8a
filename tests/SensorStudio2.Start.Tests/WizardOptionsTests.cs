using SensorStudio2.CustomOptions;
using SensorStudio2.Interfaces.OemOptions;
using Xunit;

namespace SensorStudio2.Start.Tests
{
    /// <summary>
    /// The wizard option of the options dialog's general page, kept in the OEM options that the
    /// start reads (IsStartWizardAfterStartUp).
    /// </summary>
    public class WizardOptionsTests
    {
        [Fact]
        public void TheOptionIsSavedToTheOemOptionsAndAPendingChangeCanBeUndone()
        {
            var service = new OemOptionsStore();
            var viewModel = new WizardOptionsViewModel(service);
            Assert.False(viewModel.IsStartWizardAfterStartUp);

            viewModel.IsStartWizardAfterStartUp = true;
            Assert.True(viewModel.IsDirty);
            viewModel.UndoPendingChanges();
            Assert.False(viewModel.IsStartWizardAfterStartUp);
            Assert.False(viewModel.IsDirty);

            viewModel.IsStartWizardAfterStartUp = true;
            viewModel.Save();

            Assert.False(viewModel.IsDirty);
            Assert.True(service.Load().IsStartWizardAfterStartUp);
        }

        /// <summary>
        /// Keeps the options as the file would: each Load hands out a fresh copy.
        /// </summary>
        private sealed class OemOptionsStore : IOemOptionsService
        {
            private bool _isStartWizardAfterStartUp;

            public OEMOptions Load()
            {
                return new OEMOptions { IsStartWizardAfterStartUp = _isStartWizardAfterStartUp };
            }

            public void Save(OEMOptions options)
            {
                _isStartWizardAfterStartUp = options.IsStartWizardAfterStartUp;
            }
        }
    }
}
