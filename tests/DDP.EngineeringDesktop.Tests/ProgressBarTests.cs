/*
 * Tests of the progress-bar service, which is queried from the service manager once the frame has
 * started. Each job creates a progress control under a name, and most of them host it in its
 * dialog. Work is subscribed to the ProgressBarJob event of thread 0. The job then waits,
 * processing messages, for at most 20 seconds and checks the outcome. Finally it closes the
 * control and destroys it by name.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.ProgressBar;
using Xunit;

namespace DDP.EngineeringDesktop.Tests
{
    public class ProgressBarTests
    {
        /// <summary>
        /// This is a depth-first search: each child is tested before its own children. The first
        /// ProgressBar found is returned, or null if there is none.
        /// </summary>
        private static ProgressBar FindBar(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                ProgressBar bar = control as ProgressBar ?? FindBar(control);
                if (bar != null)
                {
                    return bar;
                }
            }
            return null;
        }

        [Fact]
        public void AJobOnTheBarsThreadMovesTheBarOfTheProgressDialog()
        {
            Desktop.ForgetUserData();
            Desktop.Run(AJobOnTheBarsThreadMovesTheBarOfTheProgressDialogJob);
        }

        private static void AJobOnTheBarsThreadMovesTheBarOfTheProgressDialogJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                IProgressBarManager manager = (IProgressBarManager)ServiceManager.GetInstance().QueryService(ProgressBarService.guid);
                IProgressBar progress = manager.CreateProgressControl(null, "Loading");
                // A second control under a name already in use throws.
                Assert.Throws<DuplicateNameException>(() => manager.CreateProgressControl(null, "Loading"));

                progress.HostControl(false, true);
                progress.SetTitle("Loading the project");
                // The dialog is the form that holds the hosted control, and it is visible and
                // titled by SetTitle.
                Form dialog = progress.GetControl().FindForm();
                Assert.True(dialog.Visible);
                Assert.Equal("Loading the project", dialog.Text);

                int uiThread = Thread.CurrentThread.ManagedThreadId;
                // This starts equal to the UI thread's id, so the NotEqual check fails if the job
                // never ran.
                int jobThread = uiThread;
                ManualResetEvent done = new ManualResetEvent(false);
                // No start call follows the subscription; the loop below just waits for the
                // handler to set done.
                progress.GetThread(0).ProgressBarJob += delegate
                {
                    jobThread = Thread.CurrentThread.ManagedThreadId;
                    // This sets 10, 20, … 60 in turn, and 60, the last value, is the one asserted
                    // on the bar.
                    for (int value = 10; value <= 60; value += 10)
                    {
                        progress.SetBarValue(0, value);
                    }
                    done.Set();
                };
                DateTime end = DateTime.Now.AddSeconds(20);
                // WaitOne(10) and DoEvents take turns, so the UI thread keeps processing messages
                // while it waits. After 20 seconds the loop gives up and the asserts fail instead
                // of hanging.
                while (!done.WaitOne(10) && DateTime.Now < end)
                {
                    Application.DoEvents();
                }

                Assert.NotEqual(uiThread, jobThread);
                Assert.Equal(60, FindBar(progress.GetControl()).Value);
                Assert.Null(progress.GetThread(0).Exception);

                progress.Close();
                // After closing, the control is destroyed by name. Once the pump has run, the
                // dialog is hidden and a lookup of the name returns null.
                manager.DestroyProgressControl("Loading");
                Desktop.Pump();
                Assert.False(dialog.Visible);
                Assert.Null(manager.GetProgressControl("Loading"));
                Assert.Empty(Desktop.Reports);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void AJobStartedAfterAnotherRunsAlone()
        {
            Desktop.ForgetUserData();
            Desktop.Run(AJobStartedAfterAnotherRunsAloneJob);
        }

        private static void AJobStartedAfterAnotherRunsAloneJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                IProgressBarManager manager = (IProgressBarManager)ServiceManager.GetInstance().QueryService(ProgressBarService.guid);
                IProgressBar progress = manager.CreateProgressControl(null, "Two jobs");
                int firstRuns = 0;
                int secondRuns = 0;
                // Both handlers go onto the same thread 0, and the first is never removed. Counts
                // of 1 and 1 show that the first job did not run again when the second started.
                RunJob(progress, delegate { firstRuns++; });
                RunJob(progress, delegate { secondRuns++; });
                Assert.Equal(1, firstRuns);
                Assert.Equal(1, secondRuns);

                manager.DestroyProgressControl("Two jobs");
                Desktop.Pump();
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        private static void RunJob(IProgressBar progress, Action job)
        {
            // The worker is captured only after job() returns. The loop waits until the handler
            // has run and its worker is no longer busy, or until 20 seconds have passed.
            BackgroundWorker worker = null;
            progress.GetThread(0).ProgressBarJob += delegate(object sender, ProgressBarThreadData data)
            {
                job();
                worker = data.Worker;
            };
            DateTime end = DateTime.Now.AddSeconds(20);
            while ((worker == null || worker.IsBusy) && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void ABarWithNoStepsPaintsItsPercentage()
        {
            Desktop.ForgetUserData();
            Desktop.Run(ABarWithNoStepsPaintsItsPercentageJob);
        }

        private static void ABarWithNoStepsPaintsItsPercentageJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                IProgressBarManager manager = (IProgressBarManager)ServiceManager.GetInstance().QueryService(ProgressBarService.guid);
                IProgressBar progress = manager.CreateProgressControl(null, "Nothing to do");
                // A job with nothing to do gives its bar a maximum of 0.
                progress.SetBarProperties(0, new BarProperties { MaxValue = 0 });
                progress.HostControl(false, true);
                // Refresh paints the bar straight away, so a failure while painting with a maximum
                // of 0 shows up in Reports.
                FindBar(progress.GetControl()).Refresh();
                Desktop.Pump();
                Assert.Empty(Desktop.Reports);

                progress.Close();
                manager.DestroyProgressControl("Nothing to do");
                Desktop.Pump();
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }
    }
}
