using System.Xml;
using MelmeNix.Application.Infrastructure.Utility;
using Xunit;

namespace SensorStudio2.Foundation.Tests
{
    /// <summary>
    /// The default window layout of 049, which the window layout accessor parses when no layout is stored:
    /// on every plain start, while the application is composed, and on Reset layout.
    /// </summary>
    public class DefaultLayoutTests
    {
        [Fact]
        public void TheDefaultWindowLayoutParses()
        {
            new XmlDocument().LoadXml(EmbeddedResourceReader.GetEmbeddedResourceAsString("Config.Layout.DefaultWindowsLayout.config"));
        }
    }
}
