/*
 * Registers two perspectives, each with a toggle action in a pool of its own, and switches between
 * them through those actions as menu clicks. The explorer is hidden while Design is active and
 * shown while Diagnosis is active. Returning to each perspective must bring back the explorer
 * state it was left with, leave only the active perspective's toggle on, and produce no reports.
 */
using System;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.DesktopServices.DesktopPerspectiveManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.Services;
using Xunit;

namespace DDP.EngineeringDesktop.Tests
{
    public class PerspectiveTests
    {
        private const string DesignGuid = "{4B7E2A90-6C13-4F58-9D21-3A8E5C07B6F1}";
        private const string DiagnosisGuid = "{9D3C61E2-0A47-4B85-8F16-2E7B4D93C0A5}";

        /// <summary>
        /// Registers a perspective whose menu command is a toggle of a pool of its own, as an
        /// application registers its perspectives.
        /// </summary>
        private static void RegisterPerspective(IPerspectiveManager perspectives, string guid)
        {
            DesktopObjectPool pool = DesktopObjectPool.NewDesktopObjectPool();
            // A fresh pool GUID on each call, so the two registrations create separate pools.
            pool.GUID = Guid.NewGuid().ToString("B");
            ToggleStateAction action = pool.NewToggleStateAction();
            action.Name = "Perspective" + guid;
            // The action's GUID is the perspective's GUID, which is how ChooseFromMenu finds the
            // action to click.
            action.GUID = guid;
            pool.Actions.Add(action);
            ((IDesktopObjectPoolManager)ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID)).CreateDesktopObjectPool(pool);
            perspectives.RegisterPerspective(new PerspectiveBase(guid, action));
        }

        private static void ChooseFromMenu(string guid)
        {
            ((ToggleStateActionImpl)Desktop.FindAction(guid)).FireClickEvent();
            // Pumping lets the perspective switch finish before the caller asserts on it.
            Desktop.Pump();
        }

        [Fact]
        public void EachPerspectiveKeepsTheLayoutItWasLeftWith()
        {
            Desktop.ForgetUserData();
            Desktop.Run(EachPerspectiveKeepsTheLayoutItWasLeftWithJob);
        }

        private static void EachPerspectiveKeepsTheLayoutItWasLeftWithJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                IPerspectiveManager perspectives = (IPerspectiveManager)ServiceManager.GetInstance().QueryService(PerspectiveManagerService.GUID);
                RegisterPerspective(perspectives, DesignGuid);
                RegisterPerspective(perspectives, DiagnosisGuid);

                ChooseFromMenu(DesignGuid);
                Assert.Equal(DesignGuid, perspectives.ActivePerspective);
                // The explorer is hidden while Design is active, giving Design a layout to keep.
                TestApplication.Instance.Explorer.Hide();

                ChooseFromMenu(DiagnosisGuid);
                Assert.Equal(DiagnosisGuid, perspectives.ActivePerspective);
                TestApplication.Instance.Explorer.Show();

                ChooseFromMenu(DesignGuid);
                // Back on Design, the explorer is hidden again even though it was shown under
                // Diagnosis.
                Assert.False(TestApplication.Instance.Explorer.Visible);
                Assert.True(((ToggleStateAction)perspectives.QueryPerspective(DesignGuid).Action).CurrentState);
                Assert.False(((ToggleStateAction)perspectives.QueryPerspective(DiagnosisGuid).Action).CurrentState);

                ChooseFromMenu(DiagnosisGuid);
                Assert.True(TestApplication.Instance.Explorer.Visible);
                // No exception reports may have been raised while switching.
                Assert.Empty(Desktop.Reports);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }
    }
}
