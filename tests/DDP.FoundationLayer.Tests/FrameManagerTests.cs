/*
 * Drives the frame manager's actions and its Bounds property on a started frame and checks the
 * frame's window state after each step. Actions are looked up by GUID with Desktop.FindAction and
 * cast to their action types, so a different type under a GUID throws InvalidCastException. The
 * exit test hooks DesktopQueryClose with a handler that reads a flag, clicks Exit while the flag
 * vetoes and again once it doesn't, and has no finally with Desktop.Exit because the second click
 * is expected to close the frame.
 */
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using DDP.EngineeringDesktop.Tests;
using Xunit;

namespace DDP.FoundationLayer.Tests
{
    public class FrameManagerTests
    {
        // The frame manager's actions.
        private const string ExitGuid = "{eddb63ea-5fd5-424d-8f70-cfa158738a42}";
        private const string MenuBarAndTitleBarGuid = "{76939F1E-C3C7-41df-ABDD-E07BB7C4F35F}";

        [Fact]
        public void ExitClosesTheFrameUnlessAPlugInRefuses()
        {
            Desktop.ForgetUserData();
            Desktop.Run(ExitClosesTheFrameUnlessAPlugInRefusesJob);
        }

        private static void ExitClosesTheFrameUnlessAPlugInRefusesJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            // Read by the handler on each query, so flipping it between the two clicks changes the
            // answer without a second handler.
            bool refuse = true;
            ((IDesktopFrameManager)frame.DesktopFrameManager).Events.DesktopQueryClose += delegate(object sender, DesktopQueryCloseEventArgs args)
            {
                if (refuse)
                {
                    // Cancel keeps the frame open; while refuse is false the handler leaves the
                    // arguments as they came.
                    args.Close = CloseDesktop.Cancel;
                }
            };
            CommandAction exit = (CommandAction)Desktop.FindAction(ExitGuid);

            exit.DoClick();
            // Pumps pending messages so the click has been fully handled before Visible is
            // checked.
            Desktop.Pump();
            Assert.True(frame.Visible);

            refuse = false;
            exit.DoClick();
            Desktop.Pump();
            // With no veto the frame closes and is no longer visible.
            Assert.False(frame.Visible);
        }

        [Fact]
        public void FullScreenAndMenuBarActionsToggleTheFrame()
        {
            Desktop.ForgetUserData();
            Desktop.Run(FullScreenAndMenuBarActionsToggleTheFrameJob);
        }

        private static void FullScreenAndMenuBarActionsToggleTheFrameJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                ToggleStateAction fullScreen = (ToggleStateAction)Desktop.FindAction(DesktopFrameManagerService.FullScreenActionGUID);
                CommandAction menuBar = (CommandAction)Desktop.FindAction(MenuBarAndTitleBarGuid);

                // Full screen shows as a borderless frame; switching the state off restores the
                // sizable border.
                fullScreen.SetCurrentState(true);
                Assert.Equal(FormBorderStyle.None, frame.FormBorderStyle);
                fullScreen.SetCurrentState(false);
                Assert.Equal(FormBorderStyle.Sizable, frame.FormBorderStyle);

                // One click hides the menu bars and the title bar together: the frame manager's
                // property and the static Menubar.ShowMenuBars both turn false and the border
                // goes.
                menuBar.DoClick();
                Assert.False(((IDesktopFrameManager)frame.DesktopFrameManager).ShowMenuBarsAndTitleBar);
                Assert.False(Menubar.ShowMenuBars);
                Assert.Equal(FormBorderStyle.None, frame.FormBorderStyle);
                // The second click brings back the menu bars and the sizable border.
                menuBar.DoClick();
                Assert.True(Menubar.ShowMenuBars);
                Assert.Equal(FormBorderStyle.Sizable, frame.FormBorderStyle);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void BoundsPlaceTheFrameAtTheirLeftAndTop()
        {
            Desktop.ForgetUserData();
            Desktop.Run(BoundsPlaceTheFrameAtTheirLeftAndTopJob);
        }

        private static void BoundsPlaceTheFrameAtTheirLeftAndTopJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                ((IDesktopFrameManager)frame.DesktopFrameManager).Bounds = new System.Drawing.Rectangle(40, 120, 800, 600);
                // Only the location is checked: bounds of (40, 120, 800, 600) must put the frame's
                // top-left corner at (40, 120); the size is not asserted.
                Assert.Equal(new System.Drawing.Point(40, 120), frame.Location);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }
    }
}
