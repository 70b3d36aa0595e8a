using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.DesktopServices.ThreadSafeEventManager;
using Xunit;

namespace DDP.FoundationLayer.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void AMessagePostedFromAWorkerArrivesOnTheFrameThreadWithItsObject()
        {
            using (TestFrameWindow frame = new TestFrameWindow())
            {
                frame.Show();
                IThreadSafeEventManager events = frame.ThreadSafeEventManager;
                int id = events.GenerateMessageID();
                Assert.NotEqual(id, events.GenerateMessageID());
                int receivedOnThread = -1;
                object received = null;
                events.Events.MessageReceived += delegate(int messageId, IntPtr args)
                {
                    if (messageId == id)
                    {
                        receivedOnThread = Thread.CurrentThread.ManagedThreadId;
                        received = events.IntPtrToObject(args, typeof(string));
                    }
                };

                Thread worker = new Thread(() => events.PostWindowsMessage(id, events.ObjectToInPtr("payload")));
                worker.Start();
                worker.Join();
                Assert.Null(received);
                for (int i = 0; i < 50 && received == null; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }

                Assert.Equal("payload", received);
                Assert.Equal(Thread.CurrentThread.ManagedThreadId, receivedOnThread);
            }
        }

        [Fact]
        public void PersistenceManagerKeepsParametersAndXmlAndTellsTheirListeners()
        {
            using (TestFrameWindow frame = new TestFrameWindow())
            {
                IPersistenceManager persistence = frame.PersistenceManager;
                string savedParameter = null;
                string savedSection = null;
                persistence.AddEventHandler("Section", "Width", delegate(object sender, LayoutParamSavedEventArgs args) { savedParameter = "Width"; });
                persistence.AddEventHandler("Layout", delegate(object sender, LayoutSavedEventArgs args) { savedSection = args.Guid; });

                persistence.SaveParameterInfo("Section", "Width", 640);
                persistence.SaveParameterInfo("Section", "Name", "Main");
                persistence.SaveXMLInfo("Layout", "<Layout Docked=\"1\"/>");
                persistence.Flush();

                Assert.Equal("Width", savedParameter);
                Assert.Equal("Layout", savedSection);
                Assert.Equal(640, persistence.RestoreParameterInfo("Section", "Width", 0));
                Assert.Equal("Main", persistence.RestoreParameterInfo("Section", "Name", string.Empty));
                Assert.Equal(7, persistence.RestoreParameterInfo("Section", "Missing", 7));
                Assert.Equal("<Layout Docked=\"1\"/>", persistence.RestoreXMLInfo("Layout"));
                string file = frame.PersistenceManager.FileName;
                Assert.Contains("Main", File.ReadAllText(file));
            }
        }
    }
}
