/*
 * This test opens the about box in a desktop started in a fresh application domain and reads what
 * it shows. The order matters. WhenShown hooks Application.Idle before ShowDialog, because
 * ShowDialog blocks in a modal loop. That loop's idle events then find the visible dialog, copy
 * its texts and close it. Once the dialog closes, ShowDialog returns and the captured strings are
 * asserted.
 */
using System;
using System.Windows.Forms;
using Callalor.DDP.DesktopServices.AboutBoxManager;
using Callalor.DDP.DesktopServices.ActionsService;
using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.Services;
using Xunit;

namespace DDP.EngineeringDesktop.Tests
{
    public class AboutBoxTests
    {
        /// <summary>The running desktop application of the type, loaded by the loading sequence.</summary>
        internal static object RunningApplication(string assembly, string type)
        {
            // The test asks the desktop application manager service for the running instances of
            // the type. Assert.Single fails unless exactly one is running.
            IDesktopApplicationManager applications = (IDesktopApplicationManager)ServiceManager.GetInstance().QueryService(DesktopApplicationManagerService.GUID);
            object[] running = applications.RunningApplications.GetByAssemblyAndType(assembly, type);
            Assert.Single(running);
            return running[0];
        }

        /// <summary>
        /// Runs the action once the modal form of the type is shown, then closes that form.
        /// </summary>
        internal static void WhenShown<TForm>(Action<TForm> action) where TForm : Form
        {
            // idle starts as null so the anonymous method can refer to its own delegate and
            // unsubscribe it.
            EventHandler idle = null;
            idle = delegate
            {
                // Each idle event scans the open forms. Until a visible form of the type exists,
                // nothing happens and the next idle event tries again.
                foreach (Form form in Application.OpenForms)
                {
                    TForm shown = form as TForm;
                    if (shown != null && shown.Visible)
                    {
                        // Unsubscribing first makes the action run once, even if more idle events
                        // arrive while the form is closing.
                        Application.Idle -= idle;
                        try
                        {
                            action(shown);
                        }
                        finally
                        {
                            // The form is closed even if the action throws, so the modal
                            // ShowDialog can return.
                            shown.Close();
                        }
                        return;
                    }
                }
            };
            Application.Idle += idle;
        }

        [Fact]
        public void TheAboutBoxShowsTheProductAndItsComponents()
        {
            // Removes layouts and settings from earlier runs so they cannot change what this run
            // shows.
            Desktop.ForgetUserData();
            Desktop.Run(TheAboutBoxShowsTheProductAndItsComponentsJob);
        }

        private static void TheAboutBoxShowsTheProductAndItsComponentsJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                IAboutBoxManager aboutBox = (IAboutBoxManager)RunningApplication("Callalor.DDP.AboutBoxManager", "Callalor.DDP.AboutBoxManager.AboutBoxManager");
                string product = null;
                string components = null;
                WhenShown<DDPAboutBox>(delegate(DDPAboutBox dialog)
                {
                    product = dialog.Controls["ProductLabel"].Text;
                    components = dialog.Controls["ComponentsTextBox"].Text;
                });
                aboutBox.ShowDialog();

                Assert.Contains("DDP Engineering Desktop - ", product);
                Assert.Contains("DDP.EngineeringDesktop.exe]", components);
                Assert.Contains("Callalor.DDP.AboutBoxManager.dll]", components);
                // Start clears Reports, so an empty list means the desktop reported no exception
                // during this run.
                Assert.Empty(Desktop.Reports);
            }
            finally
            {
                // The frame is shut down in finally, so it ends even when an assertion fails.
                Desktop.Exit(frame);
            }
        }
    }
}
