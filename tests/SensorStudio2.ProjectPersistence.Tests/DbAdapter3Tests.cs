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
    /// The current project file (044): a new file, saved, changed, saved again and read back; other files refused.
    /// </summary>
    public class DbAdapter3Tests : IDisposable
    {
        private readonly string m_directory = Path.Combine (Path.GetTempPath (), "DbAdapter3-" + Guid.NewGuid ().ToString ("N"));
        private readonly UserInformation m_user = new UserInformation { UserName = "test", UserRole = UserRoleEnum.Engineer };

        public DbAdapter3Tests ()
        {
            Directory.CreateDirectory (this.m_directory);
        }

        public void Dispose ()
        {
            Directory.Delete (this.m_directory, true);
        }

        [Fact]
        public void SaveAsSaveAndOpenKeepTheProject ()
        {
            string file = Path.Combine (this.m_directory, "Project.s2p");
            UserInformation locker;
            UserInformation [] others;
            using (var adapter = new DBAdapter3 (string.Empty))
            {
                IProjectRecord2 project = ((IDBAdapter2) adapter).CreateNewProjectRecord ("Plant", this.m_user);
                project.Lock (this.m_user, out locker);
                project.SaveCustomAttributes ("<Attributes a=\"1\"/>");
                ITopologyRecord2 node = project.TopologyTable.Add (Guid.NewGuid ().ToString ());
                node.Lock (this.m_user, out locker);
                node.SaveEngineeringData (new byte [] { 7 });
                adapter.SaveAs (file);

                project.SaveEngineeringData (new byte [] { 1, 2 });
                node.Unlock ();
                project.TopologyTable.Remove (node.NodeID);
                adapter.Save ();
                project.Unlock ();
                project.Dispose ();
                adapter.Close ();
            }

            Assert.Equal (ProjectFileState.Writable, DBAdapter3.CheckProjectFile (file));
            using (var adapter = new DBAdapter3 (string.Empty))
            {
                Assert.True (adapter.Open (file, DataAccessModeEnum.Modify));
                IProjectRecord2 project = ((IDBAdapter2) adapter).GetProjectRecord ("Plant", this.m_user, DataAccessModeEnum.Modify, out others);
                Assert.Equal (new byte [] { 1, 2 }, project.LoadEngineeringData ());
                Assert.Equal ("<Attributes a=\"1\"/>", project.LoadCustomAttributes ());
                Assert.Equal (0, project.TopologyTable.Count ());
                project.Dispose ();
                adapter.Close ();
            }
        }

        [Fact]
        public void AFileThatIsNoProjectOrIsMissingIsRefused ()
        {
            string text = Path.Combine (this.m_directory, "notes.txt");
            File.WriteAllText (text, "not a project");

            Assert.Equal (ProjectFileState.NotExist, DBAdapter3.CheckProjectFile (text));
            using (var adapter = new DBAdapter3 (string.Empty))
            {
                Assert.False (adapter.Open (text, DataAccessModeEnum.ReadAndWrite));
                Assert.Throws<ProjectFileNotFoundException> (() => adapter.Open (Path.Combine (this.m_directory, "missing.s2p"), DataAccessModeEnum.ReadAndWrite));
            }
        }
    }
}
