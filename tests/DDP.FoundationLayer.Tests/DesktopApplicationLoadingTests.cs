/*
 * Checks how the desktop application manager loads desktop applications. SampleDesktopApplication
 * plays the part of a plug-in application: Create keeps the XML configured for it and stores the
 * instance in the static Created field, which the tests read to see whether, and which, instance
 * the manager made. The first test expects the configured entry to be created with its XML and a
 * faulty entry to give exactly one ApplicationLoadException report. The second loads the running
 * application again by hand and expects no new instance.
 */
using System.Linq;
using System.Windows.Forms;
using Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.Exceptions;
using DDP.EngineeringDesktop.Tests;
using Xunit;

namespace DDP.FoundationLayer.Tests
{
    /// <summary>
    /// A desktop application as a plug-in part provides it, named in
    /// Config\DDP.LoadingSequenceForFoundationLayerTests.xml.
    /// </summary>
    public class SampleDesktopApplication : IDesktopApplication
    {
        /// <summary>
        /// Static, so it keeps the last instance whose Create ran across frames and tests; nothing
        /// here resets it.
        /// </summary>
        public static SampleDesktopApplication Created;
        public string ConfiguredInfo;

        public void Create(IDesktopApplicationCreateInfo info)
        {
            // The loading test looks for the Color attribute in this XML to tell that the
            // configured entry's info arrived.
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
            Desktop.ForgetUserData();
            Desktop.Run(LoadingSequenceCreatesTheNamedTypeWithItsConfiguredXmlJob);
        }

        private static void LoadingSequenceCreatesTheNamedTypeWithItsConfiguredXmlJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                Assert.NotNull(SampleDesktopApplication.Created);
                Assert.Contains("Color=\"Blue\"", SampleDesktopApplication.Created.ConfiguredInfo);
                // The entry without an application info is reported and skipped.
                Assert.IsType<ApplicationLoadException>(Assert.Single(Desktop.Reports));
                // The manager is asked by assembly name and full type name, the same pair the
                // second test passes to LoadApplication.
                Assert.True(((IDesktopApplicationManager)frame.DesktopApplicationManager).IsApplicationRunning("DDP.FoundationLayer.Tests", "DDP.FoundationLayer.Tests.SampleDesktopApplication"));
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void ARunningSingleInstanceApplicationIsNotLoadedAgain()
        {
            Desktop.ForgetUserData();
            Desktop.Run(ARunningSingleInstanceApplicationIsNotLoadedAgainJob);
        }

        private static void ARunningSingleInstanceApplicationIsNotLoadedAgainJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                SampleDesktopApplication running = SampleDesktopApplication.Created;
                // The user acknowledges the warning that the application is already loaded.
                Timer user = new Timer();
                user.Interval = 100;
                // A WinForms timer ticks through this thread's message loop, so it can fire while
                // the warning box waits for the user inside LoadApplication; without it the box
                // would hold the test.
                user.Tick += delegate
                {
                    // Takes the last visible open form whose type name contains MessageBox; if
                    // none is open yet, the tick finds nothing and the next one 100 ms later tries
                    // again.
                    Form warning = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible && form.GetType().Name.Contains("MessageBox"));
                    if (warning != null)
                    {
                        warning.Close();
                    }
                };
                user.Start();
                object loaded = ((IDesktopApplicationManager)frame.DesktopApplicationManager).LoadApplication("DDP.FoundationLayer.Tests", "DDP.FoundationLayer.Tests.SampleDesktopApplication", "<Sample/>");
                // Disposed as soon as the call returns so it cannot close later message boxes.
                user.Dispose();

                // A refused load returns null, and Created still holds the first instance, so
                // Create did not run a second time.
                Assert.Null(loaded);
                Assert.Same(running, SampleDesktopApplication.Created);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }
    }
}
