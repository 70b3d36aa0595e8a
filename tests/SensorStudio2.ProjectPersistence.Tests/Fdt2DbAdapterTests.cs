/*
 * Round-trips a project through DBAdapter2 and an .fdt2 file. One adapter creates a project
 * holding engineering data, custom attributes and one DTM with its own engineering data and an
 * instance-data stream, saves all of it to a new file and closes. A second adapter then opens that
 * file and reads every value back.
 */
using System;
using System.IO;
using System.Text;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using SydaRio.FdtContainer.Fdt2DbAdapter;
using Xunit;

namespace SensorStudio2.ProjectPersistence.Tests
{
    /// <summary>
    /// The FDT 2 project file (054): a project saved into a new file reads back.
    /// </summary>
    public class Fdt2DbAdapterTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own directory name. Dispose deletes that directory and
        /// everything in it.
        /// </summary>
        private readonly string m_directory = Path.Combine (Path.GetTempPath (), "Fdt2DbAdapter-" + Guid.NewGuid ().ToString ("N"));

        public void Dispose ()
        {
            Directory.Delete (this.m_directory, true);
        }

        [Fact]
        public void SaveAsThenOpenReadsTheProjectBack ()
        {
            string file = Path.Combine (this.m_directory, "Project.fdt2");
            var user = new UserInformation { UserName = "test", UserRole = UserRoleEnum.Engineer };
            UserInformation locker;
            using (var adapter = new DBAdapter2 (null))
            {
                IProjectRecord2 project = ((IDBAdapter2) adapter).CreateNewProjectRecord ("Plant", user);
                // The project and its DTM are each locked for the user before their data is
                // written, and unlocked only after SaveAs. The locker out value is not checked.
                project.Lock (user, out locker);
                project.SaveEngineeringData (new byte [] { 1, 2, 3 });
                project.SaveCustomAttributes ("<Attributes/>");
                // The DTM is keyed by a fresh GUID string. Reading back uses index 0 because it is
                // the project's only DTM.
                IDTMRecord2 dtm = project.DTMTable.Add (Guid.NewGuid ().ToString ());
                dtm.Lock (user, out locker);
                dtm.SaveEngineeringData (Encoding.UTF8.GetBytes ("device"));
                // Adds an instance-data stream named "parameters" holding one byte; the read-back
                // fetches it by that name.
                dtm.InstanceData.Add ("parameters").WriteData (new byte [] { 9 });
                adapter.SaveAs (file);
                dtm.Unlock ();
                project.Unlock ();
                project.Dispose ();
                adapter.Close ();
            }

            using (var adapter = new DBAdapter2 (null))
            {
                // The file is opened in Modify mode, and ProjectNames must list just the one saved
                // project.
                Assert.True (adapter.Open (file, DataAccessModeEnum.Modify));
                Assert.Equal (new [] { "Plant" }, adapter.ProjectNames);
                UserInformation [] others;
                // The record is fetched for the same user in Modify mode. The others out array is
                // not checked.
                IProjectRecord2 project = ((IDBAdapter2) adapter).GetProjectRecord ("Plant", user, DataAccessModeEnum.Modify, out others);
                Assert.Equal (new byte [] { 1, 2, 3 }, project.LoadEngineeringData ());
                Assert.Equal ("<Attributes/>", project.LoadCustomAttributes ());
                Assert.Equal ("device", Encoding.UTF8.GetString (project.DTMTable [ 0 ].LoadEngineeringData ()));
                Assert.Equal (new byte [] { 9 }, project.DTMTable [ 0 ].InstanceData [ "parameters" ].ReadData ());
                project.Dispose ();
            }
        }
    }
}
