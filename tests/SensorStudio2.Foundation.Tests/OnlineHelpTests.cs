/*
 * Checks that OnlineHelpTopicMap turns help topics into page names, and that HelpTopic.None gets
 * an empty string instead of a page.
 */
using MelmeNix.Application.Infrastructure.OnlineHelp;
using Xunit;

namespace SensorStudio2.Foundation.Tests
{
    public class OnlineHelpTests
    {
        [Fact]
        public void HelpTopicsMapToTheirPagesAndUnmappedTopicsToNoPage()
        {
            Assert.Equal("NetworkView_Overview.htm", OnlineHelpTopicMap.GetContextId(HelpTopic.NetworkView));
            Assert.Equal("HowTo_ImportExport.htm", OnlineHelpTopicMap.GetContextId(HelpTopic.Export));
            Assert.Equal(string.Empty, OnlineHelpTopicMap.GetContextId(HelpTopic.None));
        }
    }
}
