/*
 * Sends two log items through Log4NetService into an in-memory log4net appender, then checks the
 * level each item type is logged at and how the message is laid out.
 */
using System;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Model;
using MelmeNix.Runtime;
using Xunit;

namespace SensorStudio2.Foundation.Tests
{
    public class Log4NetServiceTests
    {
        [Fact]
        public void LogEventItemsAreWrittenAtTheirLevelWithSourceTagAndMessage()
        {
            var appender = new MemoryAppender();
            // The appender is attached to the repository of the assembly that contains
            // Log4NetService, so the service's loggers write into it and the events stay in memory
            // where the test can inspect them.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Log4NetService).Assembly), appender);
            var time = new DateTime(2020, 1, 2, 3, 4, 5);

            Log4NetService.Instance.Log("FDT Monitor", new LogEventItem { InfoType = LogEventTypeEnum.Warning, Source = "Dtm", SystemTag = "Tag1", Time = time, Message = "Low battery" });
            Log4NetService.Instance.Log("Error Log", new LogEventItem { InfoType = LogEventTypeEnum.Break, Source = "Frame", SystemTag = "Tag2", Time = time, Message = "Stopped" });

            LoggingEvent[] events = appender.GetEvents();
            // The Warning item is logged at Warn and the Break item at Fatal, in the order they
            // were logged.
            Assert.Equal(new[] { Level.Warn, Level.Fatal }, events.Select(e => e.Level));
            // The message starts with the log name, followed by Source and SystemTag. The time's
            // text in the middle is not asserted; only the prefix and the final "Message: ..."
            // part are checked.
            Assert.StartsWith("FDT Monitor: Source: Dtm, SystemTag: Tag1, Time: ", events[0].RenderedMessage);
            Assert.EndsWith("Message: Low battery.", events[0].RenderedMessage);
        }
    }
}
