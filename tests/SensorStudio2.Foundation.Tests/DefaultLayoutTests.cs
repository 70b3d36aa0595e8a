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
        private static string Read(string name)
        {
            return EmbeddedResourceReader.GetEmbeddedResourceAsString("Config.Layout." + name + ".config");
        }

        private static string RootName(string name)
        {
            var document = new XmlDocument();
            document.LoadXml(Read(name));
            return document.DocumentElement.LocalName;
        }

        [Fact]
        public void TheDefaultWindowLayoutHasTheFormItsAccessorWrites()
        {
            Assert.Equal("WindowsLayoutSettingRoot", RootName("DefaultWindowsLayout"));
        }
    }
}
