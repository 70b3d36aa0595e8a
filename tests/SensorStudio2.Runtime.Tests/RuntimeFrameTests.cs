/*
 * Exercises a runtime frame built from an XML configuration. The configuration points the frame at
 * a DTMs folder beside the test binaries and at a catalog file that is unique to each test in the
 * temp folder. Most tests call CreateNetwork, which starts the frame with the shared
 * TestEnvironment and creates project "P". It adds a communication DTM as root and a device DTM
 * below the channel that speaks a protocol the device requires. DeviceType fetches the catalog
 * entry of one category, refreshing and saving the catalog first when the installation has
 * changed. Tests that persist projects assign a DBAdapter3 to the environment before
 * CreateNetwork, so the project created there uses it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fdt.Dtm;
using Fdt.Dtm.DataAccess;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Ui;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Exceptions;
using SydaRio.FdtContainer.DbAdapter;
using Xunit;

namespace SensorStudio2.Runtime.Tests
{
    /// <summary>
    /// The runtime frame's jobs, run against the stand-in DTM pair installed in bin/DTMs.
    /// </summary>
    public class RuntimeFrameTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test reads and writes its own
        /// catalog file.
        /// </summary>
        private readonly string m_catalogFile = Path.Combine (Path.GetTempPath (), "DtmCatalog-" + Guid.NewGuid ().ToString ("N") + ".xml");
        private readonly TestEnvironment m_environment = new TestEnvironment ();
        private readonly IRuntimeFrame m_frame;

        public RuntimeFrameTests ()
        {
            string dtms = Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "DTMs");
            // The configuration names two directory paths under appSettings: the DTMs folder the
            // catalog is built from, and the file the catalog is read from and saved to.
            string configuration = "<configuration><appSettings><directorypaths>"
                + "<add key=\"DTMs\" value=\"" + dtms + "\"/>"
                + "<add key=\"DTMCatalog\" value=\"" + this.m_catalogFile + "\"/>"
                + "</directorypaths></appSettings></configuration>";
            this.m_frame = new RuntimeFrameReflectionFactory ().CreateRuntimeFrame (configuration);
        }

        public void Dispose ()
        {
            // xUnit calls Dispose after each test. It releases the frame and then deletes the
            // catalog file; File.Delete does nothing when no catalog was ever saved there.
            this.m_frame.DisposeRequest (true);
            File.Delete (this.m_catalogFile);
        }

        [Fact]
        public void UpdateCatalogueFindsTheStandInDtmsAndKeepsThem ()
        {
            // With a fresh catalog file, the test expects the installation to count as changed
            // until Update and Save have recorded the folder's DTMs.
            using (IDTMCatalog catalog = this.m_frame.GetDTMCatalog (DataAccessModeEnum.ReadWrite, null))
            {
                Assert.True (catalog.DTMInstallationChanged);
                catalog.Update ();
                catalog.Save ();

                // Sorting by "DTMType" lists the communication type before the device type. The
                // second query filters on the same column and must match exactly one entry.
                Assert.Equal (new [ ] { DtmCategory.Communication, DtmCategory.Device }, catalog.DeviceTypeQuery (string.Empty, "DTMType").Select (d => d.DTMType).ToArray ());
                Assert.Single (catalog.DeviceTypeQuery ("DTMType = '" + DtmCategory.Device + "'", string.Empty));
            }

            // Reopened read-only, the saved catalog reports no installation change, since nothing
            // was installed or removed since Save, and it still lists both types.
            using (IDTMCatalog reopened = this.m_frame.GetDTMCatalog (DataAccessModeEnum.ReadOnly, null))
            {
                Assert.False (reopened.DTMInstallationChanged);
                Assert.Equal (2, reopened.DeviceTypeQuery (string.Empty, string.Empty).Length);
            }
        }

        [Fact]
        public void TheCatalogueIsKeptInTheEnvironmentsDatabaseAndARemovedDtmChangesTheInstallation ()
        {
            // The catalog path lies in a fresh subfolder, which the finally block deletes as a
            // whole.
            string kept = Path.Combine (Path.GetTempPath (), "Catalog-" + Guid.NewGuid ().ToString ("N"), "DTMCatalog.xml");
            // Because this database is assigned before Start, the catalog goes through this
            // adapter; the configured catalog file staying absent confirms that.
            this.m_environment.Database = new DBAdapter3 (kept);
            this.m_frame.Start (this.m_environment, new UserInformation { UserName = "test", UserRole = UserRoleEnum.Engineer }, null);
            try
            {
                using (IDTMCatalog catalog = this.m_frame.GetDTMCatalog (DataAccessModeEnum.ReadWrite, null))
                {
                    catalog.Update ();
                    catalog.Save ();
                }

                Assert.False (File.Exists (this.m_catalogFile));
                string removed = Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "DTMs", "Removed.dll");
                // Appends an entry for an assembly missing from the DTMs folder to the saved XML,
                // just before its closing tag. The reopened catalog still lists two types but
                // reports the installation as changed.
                File.WriteAllText (kept, File.ReadAllText (kept).Replace ("</DtmCatalog>", "<Dtm assembly=\"" + removed + "\" class=\"Removed.Dtm\" /></DtmCatalog>"));
                using (IDTMCatalog reopened = this.m_frame.GetDTMCatalog (DataAccessModeEnum.ReadOnly, null))
                {
                    Assert.Equal (2, reopened.DeviceTypeQuery (string.Empty, string.Empty).Length);
                    Assert.True (reopened.DTMInstallationChanged);
                }
            }
            finally
            {
                Directory.Delete (Path.GetDirectoryName (kept), true);
            }
        }

        [Fact]
        public void CatalogueKeepsOutDeviceTypesAHandlerRejects ()
        {
            using (IDTMCatalog catalog = this.m_frame.GetDTMCatalog (DataAccessModeEnum.ReadWrite, null))
            {
                // The handler runs before the update and clears UseForDtmCatalogue on every found
                // device-type entry, so Update keeps only the communication type.
                catalog.Events.BeforeUpdated += (sender, args) =>
                    args.FoundDtmDeviceTypeInfos.Where (info => info.DeviceTypeInfo.DTMType == DtmCategory.Device).ToList ().ForEach (info => info.UseForDtmCatalogue = false);
                catalog.Update ();

                Assert.Equal (DtmCategory.Communication, Assert.Single (catalog.DeviceTypeQuery (string.Empty, string.Empty)).DTMType);
            }
        }

        [Fact]
        public void AddCommunicationAndDeviceDtmUnderItsChannel ()
        {
            IFrameProject project;
            IDTMListItem comm, device;
            this.CreateNetwork (out project, out comm, out device);

            // CreateNetwork placed the communication DTM with no parent, so it is the single root
            // and the device is its only child. The channel ID read back from the device node is
            // the one chosen below that parent.
            ITopologyNode root = Assert.Single (project.Topology.RootNodes);
            Assert.Equal (comm.DTMID, root.NodeID);
            Assert.Equal (device.DTMID, Assert.Single (root.ChildNodes).NodeID);
            Assert.Equal ("Channel1", ((IDTMTopologyNode)project.Topology [ device.DTMID ]).GetCommChannelID (comm.DTMID));
        }

        [Fact]
        public void DeviceDoesNotFitBelowItselfOrAChannelItDoesNotSpeak ()
        {
            IFrameProject project;
            IDTMListItem comm, device;
            this.CreateNetwork (out project, out comm, out device);
            // A second communication DTM is added to the DTM list but not to the topology.
            IDTMListItem otherComm = project.DTMs.AddDtm (this.DeviceType (DtmCategory.Communication));

            // Both calls must fail validation: the first names a channel the parent lacks, and the
            // second moves the communication DTM below its own child device.
            Assert.Throws<TopologyValidateException> (() => project.Topology.AddDTM (otherComm.DTMID, comm.DTMID, "NoSuchChannel"));
            Assert.Throws<TopologyValidateException> (() => project.Topology.MoveDTM (comm.DTMID, null, device.DTMID, "Channel1", false));
        }

        [Fact]
        public void MoveRenameAndRemoveANode ()
        {
            IFrameProject project;
            IDTMListItem comm, device;
            this.CreateNetwork (out project, out comm, out device);
            // The second communication DTM becomes another root, so the device can be moved below
            // it.
            IDTMListItem secondComm = project.DTMs.AddDtm (this.DeviceType (DtmCategory.Communication));
            project.Topology.AddDTM (secondComm.DTMID, null, null);
            string changed = null;
            // The handler keeps the last DTM ID reported as changed, so the assertion checks that
            // setting the tag raised DTMChanged for the device.
            project.DTMs.Events.DTMChanged += (sender, dtmId) => changed = dtmId;

            // Arguments are the node, its old parent, the new parent and the channel, followed by
            // a flag passed as true.
            project.Topology.MoveDTM (device.DTMID, comm.DTMID, secondComm.DTMID, "Channel1", true);
            device.TAG = "PT-200";
            Assert.Equal (device.DTMID, project.Topology [ secondComm.DTMID ].ChildNodes.Single ().NodeID);
            Assert.Empty (project.Topology [ comm.DTMID ].ChildNodes);
            Assert.Equal (device.DTMID, changed);

            // The node leaves the topology below its parent first, then the DTM list. Afterwards
            // the list indexer returns null for the ID instead of throwing.
            project.Topology.RemoveDTM (device.DTMID, secondComm.DTMID);
            project.DTMs.RemoveDTM (device.DTMID);
            Assert.False (project.Topology.AllNodes.Contains (device.DTMID));
            Assert.Null (project.DTMs [ device.DTMID ]);
        }

        [Fact]
        public void GoOnlineAndOffline ()
        {
            IFrameProject project;
            IDTMListItem comm, device;
            this.CreateNetwork (out project, out comm, out device);

            using (IDTMProxy proxy = device.OpenDTM ())
            {
                // Taking the device online brings its parent communication DTM online too. The
                // parent then refuses to go offline with DTMOfflineRequestException while the
                // device stays online, and the device returns to running once it goes offline.
                proxy.GoOnline (ConnectMode.Online);
                Assert.Equal (DTMStateEnum.DTMOnline, device.DTMState);
                Assert.Equal (DTMStateEnum.DTMOnline, comm.DTMState);

                Assert.Throws<DTMOfflineRequestException> (() => comm.OpenDTM ().GoOffline (false));
                proxy.GoOffline (false);
                Assert.Equal (DTMStateEnum.DTMRunning, device.DTMState);
            }
        }

        [Fact]
        public void UploadAndDownload ()
        {
            IFrameProject project;
            IDTMListItem comm, device;
            this.CreateNetwork (out project, out comm, out device);
            // Collects the success flag of every upload and download finish, in order of arrival.
            var finished = new System.Collections.Generic.List<bool> ();

            using (IDTMProxy proxy = device.OpenDTM ())
            {
                proxy.Events.DTMDownloadFinished += (sender, dtmId, success) => finished.Add (success);
                proxy.Events.DTMUploadFinished += (sender, dtmId, success) => finished.Add (success);
                // The upload made before going online finishes unsuccessfully, adding false. The
                // download and upload made online each add true, giving false, true, true.
                proxy.UploadParameters ();
                proxy.GoOnline (ConnectMode.Online);
                proxy.DownloadParameters ();
                proxy.UploadParameters ();
                Assert.Equal (DTMStateEnum.DTMOnline, proxy.DTMState);
            }

            Assert.Equal (new [ ] { false, true, true }, finished);
        }

        [Fact]
        public void TheUserInterfaceFunctionsWindowGetsTheStatusOfItsDtm ()
        {
            IEnvironmentWindowCallback callback = null;
            // The GUI answers each non-event call by keeping argument 7 as the window callback and
            // returning a new window.
            this.m_environment.EnvironmentGui = new SensorStudio2.Scanning.Tests.InterfaceDouble<IEnvironmentGui> ((name, args) => { callback = (IEnvironmentWindowCallback)args [ 7 ]; return new Window (); }).Instance;
            IFrameProject project;
            IDTMListItem comm, device;
            this.CreateNetwork (out project, out comm, out device);

            using (IDTMProxy proxy = device.OpenDTM ())
            {
                proxy.ExecuteFunction (proxy.DTMFunctions.FunctionItems.OfType<UiFunction> ().First ());
                // The callback is cast to its extended interface to reach the UI status of the
                // window's DTM.
                IUiStatusFacade status = ((IEnvironmentWindowCallbackFdt2)callback).UiStatus;
                var changes = new List<string> ();
                // Each status change is recorded as a string. The expected list traces connecting
                // and connected, the upload's communication switching on and off, the modification
                // flag reading false, and then true after the parameter request.
                status.OnlineStateChanged += (tag, state, error) => changes.Add (state.ToString ());
                status.CommunicationInProgressChanged += (tag, communicating) => changes.Add ("Communicating " + communicating);
                status.ModifiedInDtmChanged += (tag, modified) => changes.Add ("Modified " + modified);
                Assert.Equal (DataSource.ActualDataSet, status.DataSource);
                Assert.Equal (OnlineState.Disconnected, status.OnlineState);

                proxy.GoOnline (ConnectMode.Online);
                Assert.True (status.IsCommunicationAllowed);
                proxy.UploadParameters ();
                // As the parameter user interface changes a parameter through the DTM's user interface messaging.
                IDtmUiMessaging messaging = ((IFDT2DTMProxy)proxy).FDTDTM.DtmUiMessaging;
                // The request type is found by name in the DTM's own assembly through reflection
                // and filled through dynamic, so the tests need no compile-time reference to it.
                dynamic request = Activator.CreateInstance (messaging.GetType ().Assembly.GetType ("StandInDtms.ParameterRequest"));
                request.Name = "Unit";
                request.Value = "psi";
                // Begin is passed straight to End, so the call waits for the message to be handled
                // before the assertions run.
                messaging.EndSendMessages (messaging.BeginSendMessages (new Fdt.FdtList<DtmRequestMessage> { (DtmRequestMessage)request }, null, null, null));

                Assert.Equal (OnlineState.Connected, status.OnlineState);
                Assert.Equal (ModificationInDtm.Yes, status.ModifiedInDtm);
                Assert.Equal (new [ ] { "Connecting", "Connected", "Communicating True", "Communicating False", "Modified False", "Modified True" }, changes);

                // After the window's close request no state change of its DTM reaches it; a released DTM allows no communication.
                Assert.True (callback.CloseRequest (false));
                // The six changes recorded earlier must stay six after all DTMs are released.
                project.DTMs.DisposeAllDTMs (true);
                Assert.False (status.IsCommunicationAllowed);
                Assert.Equal (6, changes.Count);
            }
        }

        [Fact]
        public void ListFunctionsAndRunTheCommandFunction ()
        {
            IFrameProject project;
            IDTMListItem comm, device;
            this.CreateNetwork (out project, out comm, out device);

            using (IDTMProxy proxy = device.OpenDTM ())
            {
                // The function list is read before going online; the first command function in it
                // is run after the upload.
                FunctionItem [ ] items = proxy.DTMFunctions.FunctionItems.ToArray ();
                CommandFunction command = items.OfType<CommandFunction> ().First ();
                proxy.GoOnline (ConnectMode.Online);
                proxy.UploadParameters ();

                // The reset sets the DTM's parameters back to their defaults: its data set counts as modified again.
                Assert.NotNull (proxy.ExecuteFunction (command));
                Assert.Equal (ModificationInDtm.Yes, ((IFDT2DTMProxy)proxy).FDTDTM.InstanceData.ModifiedInDtm);
                // A newly created DocumentFunction is rejected with
                // DTMFunctionNotSupportedException.
                Assert.Throws<DTMFunctionNotSupportedException> (() => proxy.ExecuteFunction (new DocumentFunction ()));
            }
        }

        [Fact]
        public void TheUserInterfaceFunctionShowsInAWindowOfTheFrameUntilItsCloseRequest ()
        {
            var window = new Window ();
            IEnvironmentWindowCallback callback = null;
            // Unlike the other UI test, the GUI returns the same window every time, so the test
            // can inspect it afterwards.
            this.m_environment.EnvironmentGui = new SensorStudio2.Scanning.Tests.InterfaceDouble<IEnvironmentGui> ((name, args) => { callback = (IEnvironmentWindowCallback)args [ 7 ]; return window; }).Instance;
            IFrameProject project;
            IDTMListItem comm, device;
            this.CreateNetwork (out project, out comm, out device);

            using (IDTMProxy proxy = device.OpenDTM ())
            {
                UiFunction parameters = proxy.DTMFunctions.FunctionItems.OfType<UiFunction> ().First ();
                proxy.ExecuteFunction (parameters);
                // The function is run twice, and the test expects the second run to add only one
                // focus request, not a second window.
                proxy.ExecuteFunction (parameters);

                // The hosted control is a ListBox whose items are "Name = value" strings.
                Assert.Contains ("Unit = bar", ((System.Windows.Forms.ListBox)window.Control).Items.Cast<string> ());
                Assert.Equal (1, window.Focused);
                Assert.True (proxy.IsGUIOpened);
                // CloseRequest returning true ends the UI: the proxy reports no open GUI and the
                // hosted control is disposed.
                Assert.True (callback.CloseRequest (false));
                Assert.False (proxy.IsGUIOpened);
                Assert.True (window.Control.IsDisposed);
            }
        }

        [Fact]
        public void HandTheProjectToTheDbAdapterAndOpenItAgain ()
        {
            string file = Path.Combine (Path.GetTempPath (), "Project-" + Guid.NewGuid ().ToString ("N") + ".s2p");
            var database = new DBAdapter3 (string.Empty);
            this.m_environment.Database = database;
            IFrameProject project;
            IDTMListItem comm, device;
            this.CreateNetwork (out project, out comm, out device);
            IDTMListItem second = project.DTMs.AddDtm (this.DeviceType (DtmCategory.Device));
            // The second device goes on the same channel as the first, read back from the first
            // device's node.
            project.Topology.AddDTM (second.DTMID, comm.DTMID, ((IDTMTopologyNode)project.Topology [ device.DTMID ]).GetCommChannelID (comm.DTMID));
            project.CustomAttributes.Add ("Plant", "North", true);

            try
            {
                // As project management saves a new project, opens it with the Open action's mode, saves twice and closes it.
                project.SaveProject (false);
                database.SaveAs (file);
                project.DisposeRequest (true);
                database.Close ();
                IFrameProject opened = this.OpenAsTheOpenActionDoes (file);
                // The project is opened with ReadAndWrite, yet the test expects it to report Multi
                // as its access mode.
                Assert.Equal (DataAccessModeEnum.Multi, opened.DataAccessMode);
                Assert.Equal ("North", opened.CustomAttributes [ "Plant" ]);
                // Both ID lists are sorted before comparing, so the children's order in the
                // reopened topology does not matter.
                Assert.Equal (new [ ] { device.DTMID, second.DTMID }.OrderBy (id => id), opened.Topology [ comm.DTMID ].ChildNodes.Select (node => node.NodeID).OrderBy (id => id));
                opened.DTMs [ second.DTMID ].TAG = "PT-200";
                opened.SaveProject (false);
                database.Save ();
                // Saved again without a close, as the project service saves: the first save keeps its records locked.
                opened.Topology.RemoveDTM (device.DTMID, comm.DTMID);
                opened.DTMs.RemoveDTM (device.DTMID);
                opened.SaveProject (false);
                database.Save ();
                opened.DisposeRequest (true);
                database.Close ();

                IFrameProject reopened = this.OpenAsTheOpenActionDoes (file);
                // Only the communication DTM and the second device remain. The removed device's ID
                // yields null, and the tag set before the first of the two saves is still there.
                Assert.Equal (2, reopened.DTMs.Count);
                Assert.Null (reopened.DTMs [ device.DTMID ]);
                Assert.Equal ("PT-200", reopened.DTMs [ second.DTMID ].TAG);
                Assert.Equal (second.DTMID, reopened.Topology [ comm.DTMID ].ChildNodes.Single ().NodeID);
                using (IDTMProxy proxy = reopened.DTMs [ second.DTMID ].OpenDTM ())
                {
                    // The stored DTM opens into the running state.
                    Assert.Equal (DTMStateEnum.DTMRunning, proxy.DTMState);
                }
                reopened.DisposeRequest (true);
                database.Close ();
            }
            finally
            {
                database.Dispose ();
                File.Delete (file);
            }
        }

        [Fact]
        public void AProjectDtmWhoseTypeIsNotInstalledHasTheTypeTheProjectStoredAndIsNeverAddressed ()
        {
            string file = Path.Combine (Path.GetTempPath (), "Project-" + Guid.NewGuid ().ToString ("N") + ".s2p");
            var database = new DBAdapter3 (string.Empty);
            this.m_environment.Database = database;
            IFrameProject project;
            IDTMListItem comm, device;
            this.CreateNetwork (out project, out comm, out device);
            try
            {
                project.SaveProject (false);
                database.SaveAs (file);
                project.DisposeRequest (true);
                database.Close ();
                // The catalog is rebuilt without the device type after the project was saved, so
                // the reopened project holds a device DTM whose type is not installed.
                using (IDTMCatalog catalog = this.m_frame.GetDTMCatalog (DataAccessModeEnum.ReadWrite, null))
                {
                    catalog.Events.BeforeUpdated += (sender, args) => args.FoundDtmDeviceTypeInfos.Where (info => info.DeviceTypeInfo.DTMType == DtmCategory.Device).ToList ().ForEach (info => info.UseForDtmCatalogue = false);
                    catalog.Update ();
                    catalog.Save ();
                }

                // The frame reads every DTM's type info on opening; its remove action opens no DTM that was never addressed.
                IFrameProject opened = this.OpenAsTheOpenActionDoes (file);
                IDTMListItem notInstalled = opened.DTMs [ device.DTMID ];
                // The type name is compared with the tag the device had in the original project,
                // and vendor and version with its original type info.
                Assert.Equal (device.TAG, notInstalled.DTMTypeInfo.Name);
                Assert.Equal (new [ ] { device.DTMTypeInfo.Vendor, device.DTMTypeInfo.Version }, new [ ] { notInstalled.DTMTypeInfo.Vendor, notInstalled.DTMTypeInfo.Version });
                Assert.False (notInstalled.IsInstalled);
                Assert.Equal (DTMStateEnum.NeverAddressed, notInstalled.DTMState);
                // Opening such a DTM throws DTMNotInstalledException instead of loading it.
                Assert.Throws<DTMNotInstalledException> (() => notInstalled.OpenDTM ());
                opened.DisposeRequest (true);
                database.Close ();
            }
            finally
            {
                database.Dispose ();
                File.Delete (file);
            }
        }

        /// <summary>
        /// The environment's database must be a DBAdapter3 here, or the cast throws. The file is
        /// opened in the adapter, and the open is asserted to succeed, before the frame opens
        /// project "P" through that environment. Competing users are read and ignored.
        /// </summary>
        private IFrameProject OpenAsTheOpenActionDoes (string file)
        {
            UserInformation [ ] competitiveUsers;
            Assert.True (((DBAdapter3)this.m_environment.Database).Open (file, DataAccessModeEnum.ReadAndWrite));
            return this.m_frame.OpenProject ("P", this.m_environment, DataAccessModeEnum.ReadAndWrite, out competitiveUsers, null);
        }

        /// <summary>
        /// Records the hosted control and how many times focus was requested.
        /// </summary>
        private sealed class Window : IEnvironmentWindow, IEnvironmentDtmUiHostWinForms
        {
            public System.Windows.Forms.Control Control;
            public int Focused;

            public void RequestFocus () => this.Focused++;

            public void AddWinFormsControl (System.Windows.Forms.Control control) => this.Control = control;
        }

        private void CreateNetwork (out IFrameProject project, out IDTMListItem comm, out IDTMListItem device)
        {
            // As the frame does: started once with its environment, which each new project takes.
            this.m_frame.Start (this.m_environment, new UserInformation { UserName = "test", UserRole = UserRoleEnum.Engineer }, null);
            project = this.m_frame.CreateProject ("P", null, null);
            comm = project.DTMs.AddDtm (this.DeviceType (DtmCategory.Communication));
            // A null parent and channel place the communication DTM at the topology root.
            project.Topology.AddDTM (comm.DTMID, null, null);
            ITypeInfoProvider deviceType = this.DeviceType (DtmCategory.Device);
            using (IDTMProxy commProxy = comm.OpenDTM ())
            {
                // Picks the first channel that supports any protocol the device type requires;
                // First throws if none does. The communication proxy is opened only to read its
                // channels and is disposed after the device is placed.
                CommChannelInfo channel = commProxy.CommChannelInfos.First (c => c.SupportedProtocols.Any (sp => deviceType.RequiredProtocols.Any (rp => rp.ProtocolId == sp.ProtocolId)));
                device = project.DTMs.AddDtm (deviceType);
                project.Topology.AddDTM (device.DTMID, comm.DTMID, channel.Id);
            }
        }

        /// <summary>
        /// Opens the catalog read-write so a changed installation can be updated and saved first.
        /// Single throws unless exactly one type of the category is listed, and the type info
        /// provider is built while the catalog is still open.
        /// </summary>
        private ITypeInfoProvider DeviceType (DtmCategory category)
        {
            using (IDTMCatalog catalog = this.m_frame.GetDTMCatalog (DataAccessModeEnum.ReadWrite, null))
            {
                if (catalog.DTMInstallationChanged)
                {
                    catalog.Update ();
                    catalog.Save ();
                }

                return this.m_frame.RuntimeFactory.CreateTypeInfoProvider (catalog.DeviceTypeQuery (string.Empty, string.Empty).Single (d => d.DTMType == category));
            }
        }
    }
}
