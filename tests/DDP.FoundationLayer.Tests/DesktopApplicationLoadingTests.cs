using System;
using System.Collections.Generic;
using Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.XmlDoc;
using Xunit;

namespace DDP.FoundationLayer.Tests
{
    /// <summary>A desktop application as a plug-in part provides it.</summary>
    public class SampleDesktopApplication : IDesktopApplication
    {
        public static SampleDesktopApplication Created;
        public string ConfiguredInfo;

        public void Create(IDesktopApplicationCreateInfo info)
        {
            ConfiguredInfo = info.XmlConfiguredInfo;
            Created = this;
        }

        public void Destroy(IDesktopApplicationDestroyInfo info)
        {
        }
    }

    public class DesktopApplicationLoadingTests
    {
        [Fact]
        public void LoadingSequenceCreatesTheNamedTypeWithItsConfiguredXml()
        {
            using (TestFrameWindow frame = new TestFrameWindow())
            {
                Xml sequence = new Xml();
                sequence.LoadXml(
                    "<LoadingSequence>" +
                    "<LoadApplications><LoadApplication AppID=\"Sample\"/><LoadApplication AppID=\"Unknown\"/></LoadApplications>" +
                    "<ApplicationInfos>" +
                    "<ApplicationInfo AppID=\"Sample\" assembly=\"DDP.FoundationLayer.Tests\" type=\"DDP.FoundationLayer.Tests.SampleDesktopApplication\">" +
                    "<Settings Color=\"Blue\"/></ApplicationInfo>" +
                    "</ApplicationInfos></LoadingSequence>");
                SampleDesktopApplication.Created = null;
                List<Exception> reported = new List<Exception>();
                ExceptionReportEventHandler report = delegate(ExceptionReportEventArgs args) { reported.Add(args.Exception); };
                ExceptionReport.ReportExceptionEvent += report;
                try
                {
                    frame.ApplicationManager.ProcessConfigDocument(sequence);
                    frame.ApplicationManager.CreateLoadedApplications();
                }
                finally
                {
                    ExceptionReport.ReportExceptionEvent -= report;
                }

                Assert.NotNull(SampleDesktopApplication.Created);
                Assert.Contains("Color=\"Blue\"", SampleDesktopApplication.Created.ConfiguredInfo);
                // The entry without an application info is reported and skipped.
                Assert.IsType<ApplicationLoadException>(Assert.Single(reported));
                Assert.True(((IDesktopApplicationManager)frame.ApplicationManager).IsApplicationRunning("DDP.FoundationLayer.Tests", "DDP.FoundationLayer.Tests.SampleDesktopApplication"));
            }
        }
    }
}
