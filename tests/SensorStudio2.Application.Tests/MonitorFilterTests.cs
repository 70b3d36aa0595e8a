using System;
using System.Linq;
using DevExpress.Data.Filtering.Helpers;
using MelmeNix.Application.ApplicationViews.ViewModel;
using MelmeNix.Application.Model;
using MelmeNix.Runtime;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// The FDT monitor's default filter (077), which every restore of the monitor's layout puts on its grid, applied to
    /// the monitor's lines as the grid stand-in applies its filter criteria to its rows.
    /// </summary>
    public class MonitorFilterTests
    {
        [Fact]
        public void TheDefaultFilterShowsTheInfoWarningErrorAndExceptionLines()
        {
            var grid = new ExpressionEvaluator(null, MonitorLogViewModel.DefaultDataFilter, false);

            var shown = Enum.GetValues(typeof(LogEventTypeEnum)).Cast<LogEventTypeEnum>().Distinct().Where(type => grid.Fit(new LogEventItem { InfoType = type })).ToArray();

            Assert.Equal(new[] { LogEventTypeEnum.Info, LogEventTypeEnum.Warning, LogEventTypeEnum.Error, LogEventTypeEnum.Exception }, shown);
        }
    }
}
