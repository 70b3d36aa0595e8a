/*
 * Reports an exception through ExceptionReport.DoReport while a 100 ms timer plays the user. It
 * copies the report to the clipboard, opens the report dialog, keeps only the screenshot section,
 * confirms, dismisses the message box that follows and closes the display dialog. The flags
 * copied, folderAsked and acknowledged make each step fire once and in that order. The test then
 * checks the clipboard, the single new folder under "<ApplicationName> Error Reports" in the
 * personal folder, its ExceptionInfo.txt and its screenshot. The finally block removes only what
 * the test created and turns CloseReportDialogs back on.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.Exceptions;
using Xunit;

namespace DDP.EngineeringDesktop.Tests
{
    /// <summary>
    /// The exception report core service the desktop loads at its start.
    /// </summary>
    public class ExceptionReportTests
    {
        [Fact]
        public void AnExceptionReportedByAnApplicationShowsTheDialogCopiesTheReportAndWritesTheReportFolder()
        {
            Desktop.ForgetUserData();
            Desktop.Run(AnExceptionReportedByAnApplicationShowsTheDialogCopiesTheReportAndWritesTheReportFolderJob);
        }

        private static void AnExceptionReportedByAnApplicationShowsTheDialogCopiesTheReportAndWritesTheReportFolderJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            string reports = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ((IDesktopFrameManager)frame.DesktopFrameManager).ApplicationName + " Error Reports");
            // The folders present before the report is made, so that the one this report creates
            // can be told apart from them.
            string[] earlierReports = Directory.Exists(reports) ? Directory.GetDirectories(reports) : new string[0];
            string report = null;
            // Turned off while the timer answers the dialogs itself, and turned back on in the
            // finally block.
            Desktop.CloseReportDialogs = false;
            try
            {
                // The user copies the report, asks for a report folder with the screenshot only,
                // acknowledges where it went and closes the dialog.
                bool copied = false;
                bool folderAsked = false;
                bool acknowledged = false;
                Timer user = new Timer();
                user.Interval = 100;
                user.Tick += delegate
                {
                    // The last visible form in OpenForms is taken as the one on top, that is, the
                    // dialog opened most recently.
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible);
                    if (top == null)
                    {
                        return;
                    }
                    string dialog = top.GetType().Name;
                    if (dialog == "ExceptionDisplayDialog" && !copied)
                    {
                        copied = true;
                        Click(top, "_copyToClipboard");
                        // Posted rather than called, so whatever this click opens runs after this
                        // Tick has returned instead of inside it.
                        top.BeginInvoke((MethodInvoker)delegate { Click(top, "_createErrorReport"); });
                    }
                    else if (dialog == "ExceptionReportDialog" && !folderAsked)
                    {
                        folderAsked = true;
                        // Only the screenshot stays checked. ExceptionInfo.txt is still expected
                        // below, so it is written whatever these boxes say.
                        foreach (string section in new[] { "_systemInfo", "_productInfo", "_fileInfo" })
                        {
                            ((CheckBox)top.Controls.Find(section, true)[0]).Checked = false;
                        }
                        ((CheckBox)top.Controls.Find("_screenShot", true)[0]).Checked = true;
                        top.BeginInvoke((MethodInvoker)delegate { Click(top, "_ok"); });
                    }
                    else if (dialog.Contains("MessageBox") && folderAsked && !acknowledged)
                    {
                        acknowledged = true;
                        top.BeginInvoke((MethodInvoker)top.Close);
                    }
                    else if (dialog == "ExceptionDisplayDialog" && acknowledged)
                    {
                        // Runs on every tick while the display dialog is still on top after the
                        // acknowledgement; closing it ends the report.
                        Click(top, "_close");
                    }
                };
                user.Start();

                // The asserts below rely on DoReport returning only after the timer has closed its
                // dialogs.
                ExceptionReport.DoReport(new InvalidOperationException("The device list cannot be read."), "While opening the project");
                user.Dispose();

                Assert.True(acknowledged);
                Assert.Contains("The device list cannot be read.", Clipboard.GetText());
                // Single throws unless exactly one new folder appeared, e.g. none if the report
                // was not written, or two if another report ran alongside.
                report = Directory.GetDirectories(reports).Except(earlierReports).Single();
                string exceptionInfo = File.ReadAllText(Path.Combine(report, "ExceptionInfo.txt"));
                Assert.Contains("While opening the project", exceptionInfo);
                Assert.Contains("System.InvalidOperationException: The device list cannot be read.", exceptionInfo);
                // The screenshot shows the screen as it was when the error was reported: the desktop.
                using (System.Drawing.Bitmap screenshot = new System.Drawing.Bitmap(Path.Combine(report, "ScreenShot.jpg")))
                {
                    Assert.Equal(SystemInformation.VirtualScreen.Size, screenshot.Size);
                    System.Drawing.Point middle = new System.Drawing.Point(frame.Left + frame.Width / 2, frame.Top + frame.Height / 2);
                    // Brightness is on a 0 to 1 scale, so a value above 0.2 means the middle of
                    // the frame is not near black in the capture.
                    Assert.True(screenshot.GetPixel(middle.X, middle.Y).GetBrightness() > 0.2);
                }
            }
            finally
            {
                Desktop.CloseReportDialogs = true;
                if (report != null)
                {
                    Directory.Delete(report, true);
                }
                // The reports folder is removed only when this test left it empty, so earlier
                // reports stay.
                if (Directory.Exists(reports) && Directory.GetFileSystemEntries(reports).Length == 0)
                {
                    Directory.Delete(reports);
                }
                Desktop.Exit(frame);
            }
        }

        /// <summary>
        /// Finds the button by control name in all nested controls. The [0] throws if no such
        /// button exists.
        /// </summary>
        private static void Click(Form dialog, string button)
        {
            ((Button)dialog.Controls.Find(button, true)[0]).PerformClick();
        }
    }
}
