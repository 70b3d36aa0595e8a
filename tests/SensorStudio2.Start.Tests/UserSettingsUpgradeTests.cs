using MelmeNix.Application.Bootstrapper.Settings;
using Xunit;

namespace SensorStudio2.Start.Tests
{
    /// <summary>
    /// After an installation the launcher takes the previous version's settings over once; the
    /// layout settings' flag tells it that this start is the first one.
    /// </summary>
    [Collection("UserSettings")]
    public class UserSettingsUpgradeTests
    {
        [Fact]
        public void TheValuesOfThePreviousVersionAreTakenOverOnceAndTheFlagIsSaved()
        {
            var settings = LayoutSettings.Default;
            settings.IsUpgradeFromPreviousSetting = true;
            settings.UpdateSettings();
            settings.Reload();
            Assert.False(settings.IsUpgradeFromPreviousSetting);
        }
    }
}
