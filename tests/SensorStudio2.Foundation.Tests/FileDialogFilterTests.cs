/*
 * Checks that SetFilters replaces whatever filters a collection held with the filters parsed from
 * a bar-separated list, which it reads two items at a time as a description followed by its
 * pattern.
 */
using System.Linq;
using MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogControls;
using Xunit;

namespace SensorStudio2.Foundation.Tests
{
    public class FileDialogFilterTests
    {
        [Fact]
        public void SetFiltersReadsDescriptionPatternPairsAndDropsAnUnpairedRest()
        {
            var filters = new FileDialogFilterCollection();
            filters.AddFilters("Old|*.old");

            // Five items give two description-pattern pairs. The fifth item, "Dangling", has no
            // pattern and is dropped, and the earlier "Old" filter does not survive the call.
            filters.SetFilters("Project|*.prj|All files|*.*|Dangling");

            Assert.Equal(new[] { "Project", "All files" }, filters.Select(filter => filter.DisplayName));
            Assert.Equal(new[] { "*.prj", "*.*" }, filters.Select(filter => filter.ExtensionList));
            Assert.Equal(2, filters.GetAllFilterSpecs().Length);
        }
    }
}
