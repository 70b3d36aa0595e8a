using MelmeNix.Application.ApplicationViews.Service;
using MelmeNix.Application.Services;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// The network view's sorting rules (077's store of 043's rules), saved into the project and read back as the
    /// sorting controller does.
    /// </summary>
    public class SortingRuleStoreTests
    {
        [Fact]
        public void ASavedRuleReadsBackWithItsSortOrder()
        {
            var store = new SortingRuleStore(null);
            store.RootSortingRule = new SortingRule(false);

            var loaded = new SortingRuleStore(null);
            loaded.Initialize(store.ToString());
            loaded.Initialize(loaded.ToString());

            Assert.Equal(new[] { "ActiveProtocol", "Channel", "BusAddressForSorting" }, loaded.RootSortingRule.SortingProperties);
        }
    }
}
