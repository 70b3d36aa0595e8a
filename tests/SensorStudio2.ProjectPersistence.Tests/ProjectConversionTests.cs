/*
 * Builds a version 3 project file with DBAdapter2, holding custom attributes and three DTMs. It
 * checks that DBAdapter3 does not take the file as a project, while DBAdapter2 reports it
 * writable. It then calls OpenAction's private conversion step through reflection for each
 * evaluated file version, to see which versions the step passes on to the conversion. Finally it
 * converts the file into a DBAdapter3 project named "TheOnlyOneProject", saves that as a new file,
 * and reads every DTM's data back by its id.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using CommonServiceLocator;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.ProjectManagement.Actions;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;
using MelmeNix.Runtime.Callbacks;
using SydaRio.FdtContainer.DbAdapter;
using SydaRio.FdtContainer.Fdt2DbAdapter;
using Microsoft.Practices.Prism.MefExtensions;
using SensorStudio2.Scanning.Tests;
using Xunit;

namespace SensorStudio2.ProjectPersistence.Tests
{
    /// <summary>
    /// An FDT 2 (v3) project file that the Open action converts to the current (v4) format, the way project management
    /// converts it. The conversion dialog's first question, the OEM settings' project file extension, carries WPF types
    /// that Mono can't load: the Open action's step is followed until it asks for them.
    /// </summary>
    public class ProjectConversionTests : IDisposable
    {
        /// <summary>
        /// Each test instance uses its own temporary directory, which Dispose deletes along with
        /// everything in it.
        /// </summary>
        private readonly string m_directory = Path.Combine (Path.GetTempPath (), "Conversion-" + Guid.NewGuid ().ToString ("N"));
        private readonly UserInformation m_user = new UserInformation { UserName = "test", UserRole = UserRoleEnum.Engineer };

        public void Dispose ()
        {
            Directory.Delete (this.m_directory, true);
        }

        [Fact]
        public void TheOpenActionHandsOlderFilesToTheConversionWhichCarriesAVersion3ProjectIntoTheCurrentFormat ()
        {
            string v3File = Path.Combine (this.m_directory, "Old.fdt2");
            string v4File = Path.Combine (this.m_directory, "Converted.s2p");
            // Three fresh ids, checked later both by the converted DTM table's count and by
            // lookups on each id.
            string [] dtmIds = { Guid.NewGuid ().ToString (), Guid.NewGuid ().ToString (), Guid.NewGuid ().ToString () };
            UserInformation locker;
            using (var adapter = new DBAdapter2 (null))
            {
                IProjectRecord2 project = ((IDBAdapter2) adapter).CreateNewProjectRecord ("Old", this.m_user);
                project.Lock (this.m_user, out locker);
                project.SaveCustomAttributes ("<Attributes/>");
                foreach (string dtmId in dtmIds)
                {
                    IDTMRecord2 dtm = project.DTMTable.Add (dtmId);
                    dtm.Lock (this.m_user, out locker);
                    dtm.SaveEngineeringData (new byte [] { 4, 5 });
                    dtm.InstanceData.Add ("parameters").WriteData (new byte [] { 6 });
                }
                // SaveAs runs while the project is still locked; only after that is the project
                // unlocked, disposed and the adapter closed.
                adapter.SaveAs (v3File);
                project.Unlock ();
                project.Dispose ();
                adapter.Close ();
            }
            // The same file is no project to DBAdapter3 but a writable one to DBAdapter2, whose
            // check also takes the test directory.
            Assert.Equal (ProjectFileState.NotExist, DBAdapter3.CheckProjectFile (v3File));
            Assert.Equal (ProjectFileState.Writable, DBAdapter2.CheckProjectFile (v3File, this.m_directory));
            // 084 evaluates a writable v3 file as Version3, a read-only one as Version4, a v2 file as Version2; a current one is Version4ReadWrite.
            Assert.True (OpenActionConverts (ProjectFileVersion.Version3));
            Assert.True (OpenActionConverts (ProjectFileVersion.Version4));
            Assert.True (OpenActionConverts (ProjectFileVersion.Version2));
            // Only the current read-write version is left unconverted. The helper returns false
            // only when the step returns true and leaves the file arguments unchanged.
            Assert.False (OpenActionConverts (ProjectFileVersion.Version4ReadWrite));

            var from = new DBAdapter2 (string.Empty);
            var to = new DBAdapter3 (string.Empty);
            // The old file is opened read-only through the DBAdapter2 overload that also takes the
            // directory.
            Assert.True (from.Open (v3File, DataAccessModeEnum.dataAccessModeReadOnly, this.m_directory));
            // The factory is given null. Initialize gives the converter the name of the project to
            // create and the DBAdapter3 to fill.
            IDbAdapterConverter converter = new DbAdapterConverterReflectionFactory ().CreateDbAdapterConverter (null);
            converter.Initialize ("TheOnlyOneProject", to);
            // Every project name of the source goes to the conversion, with the last three
            // arguments null. After EndConvert the converted project exists only in the target
            // adapter.
            Assert.True (converter.EndConvert (converter.BeginConvertFdt2DbAdapter (from.ProjectNames.ToList (), from, null, null, null)));
            // The target must be saved before it is closed, because closing without saving
            // discards its content. The source is closed only once the conversion has finished.
            to.SaveAs (v4File);
            from.Close ();
            to.Close ();

            Assert.Equal (ProjectFileState.Writable, DBAdapter3.CheckProjectFile (v4File));
            using (var adapter = new DBAdapter3 (string.Empty))
            {
                Assert.True (adapter.Open (v4File, DataAccessModeEnum.Modify));
                UserInformation [] others;
                // The converted project carries the name given to Initialize, not the source
                // project's name "Old".
                IProjectRecord2 project = ((IDBAdapter2) adapter).GetProjectRecord ("TheOnlyOneProject", this.m_user, DataAccessModeEnum.Read, out others);
                Assert.Equal ("<Attributes/>", project.LoadCustomAttributes ());
                // All three DTMs arrive, and each is found by its original id with its engineering
                // data and "parameters" stream intact.
                Assert.Equal (3, project.DTMTable.Count ());
                foreach (string dtmId in dtmIds)
                {
                    Assert.Equal (new byte [] { 4, 5 }, project.DTMTable [ dtmId ].LoadEngineeringData ());
                    Assert.Equal (new byte [] { 6 }, project.DTMTable [ dtmId ].InstanceData [ "parameters" ].ReadData ());
                }
                project.Dispose ();
            }
        }

        /// <summary>
        /// Whether the Open action's conversion step takes a file of the version to the conversion.
        /// </summary>
        private static bool OpenActionConverts (ProjectFileVersion evaluated)
        {
            // The lambda answers EvaluateProjectFileVersion with the version under test and
            // returns null for any other member name, so the action sees exactly the version being
            // tested.
            var persistence = new InterfaceDouble<IProjectPersistence> ((name, args) => name == "EvaluateProjectFileVersion" ? (object) evaluated : null).Instance;
            // The action is created without running any constructor. Only the two fields set next
            // hold values, and every other field stays at its default.
            var action = (OpenAction) FormatterServices.GetUninitializedObject (typeof (OpenAction));
            // _projectPersistence is declared on OpenAction and m_openFileInfo on OpenBaseAction.
            // Private fields of a base class are not found through the derived type, so each
            // GetField call asks the type that declares the field.
            typeof (OpenAction).GetField ("_projectPersistence", BindingFlags.Instance | BindingFlags.NonPublic).SetValue (action, persistence);
            // The open-file info names the same file that is passed to the step.
            typeof (OpenBaseAction).GetField ("m_openFileInfo", BindingFlags.Instance | BindingFlags.NonPublic).SetValue (action, new OpenFileInfo ("Old.fdt2", false, false, null));
            using (var container = new CompositionContainer ())
            {
                // The step resolves services through the global ServiceLocator, which is backed
                // here by an empty container. Any lookup therefore fails with an
                // ActivationException, and one naming IOEMSettings shows the step went on towards
                // the conversion dialog.
                ServiceLocator.SetLocatorProvider (() => new MefServiceLocatorAdapter (container));
                // If the step's parameters are passed by reference, Invoke writes their new values
                // back into this array, and the assertion below checks for that.
                object [] files = { "Old.fdt2", null };
                try
                {
                    // A result of true with the arguments unchanged means the file is left as it
                    // is, so the helper reports that no conversion happened.
                    Assert.True ((bool) typeof (OpenAction).GetMethod ("TryConvertProjectFromPreviousVersion", BindingFlags.Instance | BindingFlags.NonPublic).Invoke (action, files));
                    Assert.Equal (new object [] { "Old.fdt2", null }, files);
                    return false;
                }
                catch (TargetInvocationException exception) when (exception.InnerException is ActivationException && exception.InnerException.Message.Contains ("IOEMSettings"))
                {
                    // Reflection wraps the step's exception in a TargetInvocationException. Only
                    // the missing-IOEMSettings case is caught; any other exception escapes and
                    // fails the test.
                    return true;
                }
            }
        }
    }
}
