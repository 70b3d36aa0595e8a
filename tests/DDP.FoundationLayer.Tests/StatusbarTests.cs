/*
 * Builds a desktop object pool in code with one statusbar holding one text panel and checks that
 * creating the pool through the pool manager adds an item with the panel's text and width to the
 * frame's status strip, and that destroying the pool removes that item. The panel takes its text
 * from a description object, and both the description and the statusbar are added to the pool's
 * collections before the pool is created.
 */
using System.Linq;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.Services;
using DDP.EngineeringDesktop.Tests;
using Xunit;

namespace DDP.FoundationLayer.Tests
{
    public class StatusbarTests
    {
        [Fact]
        public void AStatusbarPanelOfAPoolShowsItsTextInTheFramesStatusStrip()
        {
            Desktop.ForgetUserData();
            Desktop.Run(AStatusbarPanelOfAPoolShowsItsTextInTheFramesStatusStripJob);
        }

        private static void AStatusbarPanelOfAPoolShowsItsTextInTheFramesStatusStripJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                DesktopObjectPool pool = DesktopObjectPool.NewDesktopObjectPool();
                pool.GUID = "{2E7C4B19-5A3D-4F60-9B81-6D0A3C5E7F24}";
                StatusbarTextPanelDescription connection = pool.NewStatusbarTextPanelDescription();
                connection.Name = "ConnectionDescription";
                connection.Text.ConstantText = "Connected";
                pool.StatusbarPanels.Add(connection);
                StatusbarPanel panel = pool.NewStatusbarPanel();
                panel.Name = "Connection";
                // The panel's text comes through this description, whose constant text is the
                // Connected the strip item is found by below.
                panel.Description.SetByObject(connection);
                panel.Width = 120;
                Statusbar statusbar = pool.NewStatusbar();
                statusbar.Name = "Status";
                statusbar.Panels.Add(panel);
                pool.Statusbars.Add(statusbar);

                IDesktopObjectPoolManager pools = (IDesktopObjectPoolManager)ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID);
                pools.CreateDesktopObjectPool(pool);
                StatusStrip strip = (StatusStrip)frame.StatusBarContainer;
                // Assert.Single fails if none or more than one item shows Connected, so creating
                // the pool adds exactly one such item.
                ToolStripItem label = Assert.Single(strip.Items.Cast<ToolStripItem>(), item => item.Text == "Connected");
                Assert.Equal(120, label.Width);

                pools.DestroyDesktopObjectPool(pool);
                // The same item object is gone from the strip's items after the pool is destroyed.
                Assert.DoesNotContain(label, strip.Items.Cast<ToolStripItem>());
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }
    }
}
