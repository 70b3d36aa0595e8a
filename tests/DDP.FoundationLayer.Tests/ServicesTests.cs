/*
 * Checks two services on a started frame: the thread-safe event manager, which carries a message
 * posted from a worker thread to the frame's thread with an object attached, and the persistence
 * manager, which keeps parameters and XML sections, tells the listeners of each and writes them to
 * its file. The message test pumps messages itself with Application.DoEvents while it waits. The
 * persistence test saves, calls Flush, and only then checks listeners, stored values and the file.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.DesktopServices.ThreadSafeEventManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.Services;
using DDP.EngineeringDesktop.Tests;
using Xunit;

namespace DDP.FoundationLayer.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void AMessagePostedFromAWorkerArrivesOnTheFrameThreadWithItsObject()
        {
            Desktop.ForgetUserData();
            Desktop.Run(AMessagePostedFromAWorkerArrivesOnTheFrameThreadWithItsObjectJob);
        }

        private static void AMessagePostedFromAWorkerArrivesOnTheFrameThreadWithItsObjectJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                IThreadSafeEventManager events = (IThreadSafeEventManager)ServiceManager.GetInstance().QueryService(ThreadSafeEventManagerService.GUID);
                // Each call is expected to give a fresh ID, so two calls in a row must differ.
                int id = events.GenerateMessageID();
                Assert.NotEqual(id, events.GenerateMessageID());
                int receivedOnThread = -1;
                object received = null;
                // The handler sees every message the manager dispatches, so it acts only on this
                // test's ID and turns args back into a string.
                events.Events.MessageReceived += delegate(int messageId, IntPtr args)
                {
                    if (messageId == id)
                    {
                        receivedOnThread = Thread.CurrentThread.ManagedThreadId;
                        received = events.IntPtrToObject(args, typeof(string));
                    }
                };

                // The payload is converted and posted from the worker, so the post itself happens
                // off the frame's thread.
                Thread worker = new Thread(() => events.PostWindowsMessage(id, events.ObjectToInPtr("payload")));
                worker.Start();
                worker.Join();
                // After Join the message is posted but not yet handled: the handler runs on this
                // thread, which has not pumped messages since, so received is still null.
                Assert.Null(received);
                // Pumps at most 50 times with a 10 ms sleep each, about half a second in all, and
                // stops as soon as the payload has arrived.
                for (int i = 0; i < 50 && received == null; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }

                Assert.Equal("payload", received);
                // The handler ran on this thread, the frame's, and not on the worker that posted.
                Assert.Equal(Thread.CurrentThread.ManagedThreadId, receivedOnThread);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void PersistenceManagerKeepsParametersAndXmlAndTellsTheirListeners()
        {
            Desktop.ForgetUserData();
            Desktop.Run(PersistenceManagerKeepsParametersAndXmlAndTellsTheirListenersJob);
        }

        private static void PersistenceManagerKeepsParametersAndXmlAndTellsTheirListenersJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                IPersistenceManager persistence = frame.PersistenceManager;
                string savedParameter = null;
                string savedSection = null;
                // A parameter listener is keyed by section and parameter name; the XML listener
                // below is keyed by section alone and gets the section name as args.Guid.
                persistence.AddEventHandler("Section", "Width", delegate(object sender, LayoutParamSavedEventArgs args) { savedParameter = "Width"; });
                persistence.AddEventHandler("Layout", delegate(object sender, LayoutSavedEventArgs args) { savedSection = args.Guid; });

                persistence.SaveParameterInfo("Section", "Width", 640);
                persistence.SaveParameterInfo("Section", "Name", "Main");
                persistence.SaveXMLInfo("Layout", "<Layout Docked=\"1\"/>");
                // Flush comes before every check, so the listeners and the file are tested after
                // it.
                persistence.Flush();

                Assert.Equal("Width", savedParameter);
                Assert.Equal("Layout", savedSection);
                Assert.Equal(640, persistence.RestoreParameterInfo("Section", "Width", 0));
                Assert.Equal("Main", persistence.RestoreParameterInfo("Section", "Name", string.Empty));
                // Width comes back as the 640 saved above, and a parameter never saved returns the
                // default passed in, here 7.
                Assert.Equal(7, persistence.RestoreParameterInfo("Section", "Missing", 7));
                Assert.Equal("<Layout Docked=\"1\"/>", persistence.RestoreXMLInfo("Layout"));
                // The saved Name value appears in the persistence file written by Flush.
                Assert.Contains("Main", File.ReadAllText(frame.PersistenceManager.FileName));
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }
    }
}
