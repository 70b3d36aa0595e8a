using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Xunit;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace DDP.FoundationLayer.Tests
{
    public class FrameManagerTests
    {
        private const string ExitActionName = "FrameManagerExitCommand";

        private static Action FindFrameAction(TestFrameWindow frame, string name)
        {
            foreach (DesktopObjectPool pool in frame.Pools.Values)
            {
                if (pool.Actions[name] != null)
                {
                    return pool.Actions[name];
                }
            }
            return null;
        }

        [Fact]
        public void ExitClosesTheFrameUnlessAPlugInRefuses()
        {
            using (TestFrameWindow frame = new TestFrameWindow())
            {
                frame.Show();
                Application.DoEvents();
                bool refuse = true;
                ((IDesktopFrameManager)frame.FrameManager).Events.DesktopQueryClose += delegate(object sender, DesktopQueryCloseEventArgs args)
                {
                    if (refuse)
                    {
                        args.Close = CloseDesktop.Cancel;
                    }
                };
                CommandAction exit = (CommandAction)FindFrameAction(frame, ExitActionName);

                exit.DoClick();
                Application.DoEvents();
                Assert.True(frame.Visible);

                refuse = false;
                exit.DoClick();
                Application.DoEvents();
                Assert.False(frame.Visible);
            }
        }

        [Fact]
        public void FullScreenAndMenuBarActionsToggleTheFrame()
        {
            using (TestFrameWindow frame = new TestFrameWindow())
            {
                frame.Show();
                Application.DoEvents();
                frame.FrameManager.OnDesktopStarted();
                ToggleStateAction fullScreen = (ToggleStateAction)FindFrameAction(frame, DesktopFrameManagerService.FullScreenActionGUID);
                CommandAction menuBar = (CommandAction)FindFrameAction(frame, "MenuBarAndTitleBarAction");

                fullScreen.SetCurrentState(true);
                Assert.Equal(FormBorderStyle.None, frame.FormBorderStyle);
                fullScreen.SetCurrentState(false);
                Assert.Equal(FormBorderStyle.Sizable, frame.FormBorderStyle);

                menuBar.DoClick();
                Assert.False(((IDesktopFrameManager)frame.FrameManager).ShowMenuBarsAndTitleBar);
                Assert.False(Menubar.ShowMenuBars);
                Assert.Equal(FormBorderStyle.None, frame.FormBorderStyle);
                menuBar.DoClick();
                Assert.True(Menubar.ShowMenuBars);
                Assert.Equal(FormBorderStyle.Sizable, frame.FormBorderStyle);
            }
        }
    }
}
