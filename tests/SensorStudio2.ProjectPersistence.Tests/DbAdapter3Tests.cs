/*
 * Tests DBAdapter3 against files that are not usable projects, and checks that a deletion is never
 * written unless it is saved. Each test instance gets its own temporary directory, which the
 * constructor creates and Dispose deletes with everything in it.
 */
using System;
using System.IO;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using SydaRio.FdtContainer.DbAdapter;
using SydaRio.FdtContainer.DbAdapter.Exceptions;
using Xunit;

namespace SensorStudio2.ProjectPersistence.Tests
{
    /// <summary>
    /// The current project file (044): other files refused (the runtime tests save, open and save a real one).
    /// </summary>
    public class DbAdapter3Tests : IDisposable
    {
        private readonly string m_directory = Path.Combine (Path.GetTempPath (), "DbAdapter3-" + Guid.NewGuid ().ToString ("N"));

        public DbAdapter3Tests ()
        {
            Directory.CreateDirectory (this.m_directory);
        }

        public void Dispose ()
        {
            Directory.Delete (this.m_directory, true);
        }

        [Fact]
        public void AFileThatIsNoProjectOrIsMissingIsRefused ()
        {
            string text = Path.Combine (this.m_directory, "notes.txt");
            File.WriteAllText (text, "not a project");

            // The file exists, yet CheckProjectFile reports NotExist because the file is not a
            // project. Open returns false for such a file instead of throwing.
            Assert.Equal (ProjectFileState.NotExist, DBAdapter3.CheckProjectFile (text));
            using (var adapter = new DBAdapter3 (string.Empty))
            {
                Assert.False (adapter.Open (text, DataAccessModeEnum.ReadAndWrite));
                // A path with no file behind it throws ProjectFileNotFoundException instead of
                // returning false.
                Assert.Throws<ProjectFileNotFoundException> (() => adapter.Open (Path.Combine (this.m_directory, "missing.s2p"), DataAccessModeEnum.ReadAndWrite));
            }
        }

        [Fact]
        public void ADeletionNotSavedAtCloseIsNotRunInTheNextOpenedFile ()
        {
            string file = Path.Combine (this.m_directory, "Project.s2p");
            using (var adapter = new DBAdapter3 (string.Empty))
            {
                ((IDBAdapter2) adapter).CreateNewProjectRecord ("Plant", new UserInformation { UserName = "test", UserRole = UserRoleEnum.Engineer }).Dispose ();
                // The new project lives only in the adapter until SaveAs writes it to the file.
                adapter.SaveAs (file);
                adapter.Close ();

                Assert.True (adapter.Open (file, DataAccessModeEnum.ReadAndWrite));
                ((IDBAdapter2) adapter).DeleteProjectRecord ("Plant");
                // Close without Save drops the deletion, so the reopened file still holds "Plant".
                // The Save that follows must not replay the deletion; the final read-only open
                // proves it did not.
                adapter.Close ();
                Assert.True (adapter.Open (file, DataAccessModeEnum.ReadAndWrite));
                adapter.Save ();
                adapter.Close ();

                Assert.True (adapter.Open (file, DataAccessModeEnum.Read));
                Assert.Equal (new [] { "Plant" }, adapter.ProjectNames);
                adapter.Close ();
            }
        }
    }
}
