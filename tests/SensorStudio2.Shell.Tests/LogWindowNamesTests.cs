using MelmeNix.Application.Infrastructure;
using Xunit;

namespace SensorStudio2.Shell.Tests
{
    /// <summary>
    /// A log window goes by several names: the windows manager types the tool windows ErrorLog and Monitor,
    /// the error log's contextual grid names its host LogViewTab, the Group and Filter tab tests ErrorMessage,
    /// the log menu's Hide tests ApplicationErrorLogger and MonitorLogger, the log view models pass ErrorLogView
    /// and MonitorView. Each name must be its window's value, or the tab's messages and the Hide do nothing.
    /// </summary>
    public class LogWindowNamesTests
    {
        [Fact]
        public void EachLogWindowsNamesAreOneValue()
        {
            Assert.All(new[] { ToolWindowType.ErrorLogView, ToolWindowType.LogViewTab, ToolWindowType.ErrorMessage, ToolWindowType.ApplicationErrorLogger },
                name => Assert.Equal(ToolWindowType.ErrorLog, name));
            Assert.All(new[] { ToolWindowType.MonitorView, ToolWindowType.MonitorLogger }, name => Assert.Equal(ToolWindowType.Monitor, name));
        }
    }
}
