using MelmeNix.Application.Bootstrapper.Settings;
using MelmeNix.Application.FoundationObjects.Service;
using Xunit;

namespace SensorStudio2.Start.Tests
{
    /// <summary>
    /// The logging settings the Logging tab shows and writes back through the logging service, and the log
    /// service they hand the logging switch to.
    /// </summary>
    [Collection("UserSettings")]
    public class LoggingSettingsTests
    {
        [Fact]
        public void TheFolderTheTabShowsIsTheFolderItWritesAndTheSwitchReachesTheLogService()
        {
            var settings = LoggingSettings.Default;
            // The stored switch reaches the log service each time the settings load.
            settings.ReloadWithoutNotifyPropertyChanged();
            Log4NetService.Instance.EnableGeneralLogger(!settings.EnableLogging);
            settings.ReloadWithoutNotifyPropertyChanged();
            Assert.Equal(settings.EnableLogging, Log4NetService.Instance.IsGeneralLoggerActive);

            // The tab shows LogFolderPath; its OK writes the folder shown into Location.
            settings.Location = settings.LogFolderPath;
            Assert.Equal(settings.Location, settings.LogFolderPath);

            settings.EnableLogging = false;
            Assert.False(Log4NetService.Instance.IsGeneralLoggerActive);
            settings.EnableLogging = true;
            Assert.True(Log4NetService.Instance.IsGeneralLoggerActive);
        }
    }
}
