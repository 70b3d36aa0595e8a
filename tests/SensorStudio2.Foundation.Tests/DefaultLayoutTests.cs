using System.Xml;
using MelmeNix.Application.Infrastructure.Utility;
using Xunit;

namespace SensorStudio2.Foundation.Tests
{
    /// <summary>
    /// The default layouts of 049, read as the layout accessors read them when no layout is stored: the
    /// window's on every plain start, while the application is composed; the others on Reset layout.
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
        public void EachDefaultLayoutHasTheFormItsAccessorWrites()
        {
            Assert.Equal("WindowsLayoutSettingRoot", RootName("DefaultWindowsLayout"));
            foreach (var view in new[] { "CatalogView", "ErrorLogView", "MonitorView", "NetworkView" })
            {
                Assert.Equal("ViewLayoutRoot", RootName("Default" + view + "Layout"));
            }

            Assert.Equal("RibbonControlPathList", RootName("DefaultQuickAccessBarLayout"));
            Assert.False(bool.Parse(Read("DefaultRibbonBarLayout")));
        }
    }
}
