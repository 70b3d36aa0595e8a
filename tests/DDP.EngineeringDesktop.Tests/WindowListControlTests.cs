/*
 * Opens the Editor and Notes document windows and checks that the hosted WindowListControl lists
 * them in the order they were opened, with the most recent one active. Clicking the Editor's
 * button in the list must make the Editor the active document, and closing Notes must drop it from
 * the list.
 */
using System.Linq;
using System.Windows.Forms;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.WindowListControlLibrary;
using Xunit;

namespace DDP.EngineeringDesktop.Tests
{
    public class WindowListControlTests
    {
        [Fact]
        public void TheWindowListShowsTheOpenDocumentsAndAButtonActivatesItsDocument()
        {
            Desktop.ForgetUserData();
            Desktop.Run(TheWindowListShowsTheOpenDocumentsAndAButtonActivatesItsDocumentJob);
        }

        private static void TheWindowListShowsTheOpenDocumentsAndAButtonActivatesItsDocumentJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                TestApplication application = TestApplication.Instance;
                IDocumentWindowManager documents = (IDocumentWindowManager)ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID);
                WindowListControl list = (WindowListControl)application.WindowList.GetHostedControl();
                // Documents left open would add items to the list, so they are closed first and
                // the count must start at 0.
                Desktop.CloseDocuments();
                Assert.Equal(0, list.Count);

                application.Editor.Open();
                application.Notes.Open();
                Desktop.Pump();
                Assert.Equal(2, list.Count);
                Assert.Equal(application.Editor.Title.Text, list[0].Text);
                Assert.Equal(application.Notes.Title.Text, list[1].Text);
                // Notes was opened last, so it is the active item at index 1.
                Assert.Equal(1, list.ActiveItem);

                // The user brings the window list up and clicks the editor's button.
                application.WindowList.Activate();
                Desktop.Pump();
                // The button is found by the document's title text; First throws if no button has
                // that text.
                list.Controls.OfType<Button>().First(button => button.Text == application.Editor.Title.Text).PerformClick();
                Desktop.Pump();
                Assert.Same(application.Editor, documents.ActiveDocument);
                Assert.Equal(0, list.ActiveItem);

                // Close returns true when the document actually closed.
                Assert.True(application.Notes.Close());
                Desktop.Pump();
                Assert.Equal(1, list.Count);
                Assert.Equal(application.Editor.Title.Text, list[0].Text);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }
    }
}
