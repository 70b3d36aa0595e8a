using System;
using System.IO;
using System.Xml;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Xunit;

namespace DDP.EngineeringDesktop.Tests
{
    /// <summary>
    /// The capture, the menu editor and the menu loader, loaded by the shipped loading sequence.
    /// </summary>
    public class MenuBuilderTests
    {
        private static string Personal
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
        }

        [Fact]
        public void CtrlAltCWritesTheObjectPoolsOfEachRunningApplicationToItsAssemblysFile()
        {
            Desktop.ForgetUserData();
            Desktop.Run(CtrlAltCWritesTheObjectPoolsOfEachRunningApplicationToItsAssemblysFileJob);
        }

        private static void CtrlAltCWritesTheObjectPoolsOfEachRunningApplicationToItsAssemblysFileJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            string file = Path.Combine(Personal, "DDP.EngineeringDesktop.Tests.xml");
            try
            {
                File.Delete(file);
                Keyboard.Press(frame, "Control_L", "Alt_L", "c");

                XmlDocument capture = new XmlDocument();
                capture.Load(file);
                XmlElement pool = (XmlElement)capture.SelectSingleNode("/Application/DesktopObjectPools/DesktopObjectPool[@guid='" + TestApplication.PoolGuid + "']");
                XmlDocument definition = new XmlDocument();
                definition.LoadXml(pool.GetAttribute("definition"));
                Assert.NotNull(definition.SelectSingleNode("/DesktopObjectPool//CommandAction[@Name='Start']"));
                Assert.Empty(Desktop.Reports);
            }
            finally
            {
                File.Delete(file);
                Desktop.Exit(frame);
            }
        }
    }
}
