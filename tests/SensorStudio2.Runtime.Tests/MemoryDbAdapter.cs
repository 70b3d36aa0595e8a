/*
 * Keeps an in-memory project database: a dictionary maps each project name to a record. Each
 * record carries its own lock holder, engineering data and custom attributes, and project records
 * also hold DTM and topology tables backed by plain lists. Projects are created, fetched and
 * deleted by name. A record stores engineering data only after a Lock call has set its user, and
 * Unlock clears that user. TestEnvironment gives the frame a fresh adapter of this kind as its
 * database unless a test assigns another one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;

namespace SensorStudio2.Runtime.Tests
{
    /// <summary>
    /// Test double of a project database: records kept in memory, locks enforced as the API asks.
    /// </summary>
    internal sealed class MemoryDbAdapter : IDBAdapter2
    {
        /// <summary>
        /// Keyed by project name. Dictionary.Add throws on a duplicate name, and the indexer in
        /// GetProjectRecord throws KeyNotFoundException for an unknown one.
        /// </summary>
        public readonly Dictionary<string, ProjectRecord> Projects = new Dictionary<string, ProjectRecord> ();

        public IDTMCatalogRecord2 GetDtmCatalogRecord () => null;

        /// <summary>
        /// A second project with a name already present makes Dictionary.Add throw
        /// ArgumentException, and the first record stays in place.
        /// </summary>
        public IProjectRecord2 CreateNewProjectRecord (string projectName, UserInformation userInformation)
        {
            var record = new ProjectRecord (projectName);
            this.Projects.Add (projectName, record);
            return record;
        }

        /// <summary>
        /// The user and access mode are ignored, so no competing user is ever reported. An unknown
        /// name throws instead of returning null.
        /// </summary>
        public IProjectRecord2 GetProjectRecord (string projectName, UserInformation userInformation, DataAccessModeEnum dataAccessMode, out UserInformation [] competitiveUser)
        {
            competitiveUser = null;
            return this.Projects [ projectName ];
        }

        /// <summary>
        /// Removing an unknown name does nothing, because Dictionary.Remove just returns false.
        /// </summary>
        public void DeleteProjectRecord (string projectName) => this.Projects.Remove (projectName);

        /// <summary>
        /// Base for project, DTM and topology records. The lock holder is the only state that gates
        /// anything, and only SaveEngineeringData checks it.
        /// </summary>
        internal class Record : IDBRecord2
        {
            private UserInformation m_user;
            private byte [] m_data;
            private string m_attributes;

            public DBRecordEvents2 Events { get; } = new DBRecordEvents2 ();

            public bool IsLocked => this.m_user != null;

            /// <summary>
            /// lockedByUser is set before the check. On failure it names the current holder; on
            /// success it is null, since the record was unlocked. A repeated Lock by the same user
            /// also fails, because the holder's identity is never compared.
            /// </summary>
            public bool Lock (UserInformation userInformation, out UserInformation lockedByUser)
            {
                lockedByUser = this.m_user;
                if (this.IsLocked)
                {
                    return false;
                }

                this.m_user = userInformation;
                return true;
            }

            /// <summary>
            /// Clears the holder whoever calls it; nothing checks that the caller holds the lock.
            /// </summary>
            public void Unlock () => this.m_user = null;

            public void TriggerDataChangedEvent (string changedData, string changeInfo)
            {
            }

            /// <summary>
            /// Keeps the caller's array reference itself. Throws while no user holds the lock, so
            /// callers must Lock the record first.
            /// </summary>
            public void SaveEngineeringData (byte [] data)
            {
                if (!this.IsLocked)
                {
                    throw new InvalidOperationException ("not locked");
                }

                this.m_data = data;
            }

            public byte [] LoadEngineeringData () => this.m_data;

            /// <summary>
            /// Custom attributes need no lock, unlike engineering data.
            /// </summary>
            public void SaveCustomAttributes (string attributes) => this.m_attributes = attributes;

            public string LoadCustomAttributes () => this.m_attributes;
        }

        internal sealed class ProjectRecord : Record, IProjectRecord2
        {
            public ProjectRecord (string name)
            {
                this.ProjectName = name;
            }

            public string ProjectName { get; }

            /// <summary>
            /// Each record gets a new GUID string as its ID on construction, independent of its
            /// name.
            /// </summary>
            public string ProjectID { get; } = Guid.NewGuid ().ToString ();

            /// <summary>
            /// Both tables start empty and belong to this project record alone.
            /// </summary>
            public IDTMTable2 DTMTable { get; } = new DtmTable ();

            public ITopologyTable2 TopologyTable { get; } = new TopologyTable ();

            public void Dispose ()
            {
            }
        }

        internal sealed class DtmRecord : Record, IDTMRecord2
        {
            public string DTMID { get; set; }

            public IDTMInstanceData InstanceData => null;
        }

        internal sealed class TopologyRecord : Record, ITopologyRecord2
        {
            public string NodeID { get; set; }
        }

        internal sealed class DtmTable : IDTMTable2
        {
            public readonly List<DtmRecord> Records = new List<DtmRecord> ();

            /// <summary>
            /// Single throws when no record, or more than one record, has the ID; Add does not
            /// check for duplicates.
            /// </summary>
            public IDTMRecord2 this [ string dtmId ] => this.Records.Single (r => r.DTMID == dtmId);

            public IDTMRecord2 this [ int index ] => this.Records [ index ];

            public IDTMRecord2 Add (string dtmId)
            {
                var record = new DtmRecord { DTMID = dtmId };
                this.Records.Add (record);
                return record;
            }

            /// <summary>
            /// Removes every record with the ID; an unknown ID removes nothing.
            /// </summary>
            public void Remove (string dtmId) => this.Records.RemoveAll (r => r.DTMID == dtmId);

            public int Count () => this.Records.Count;
        }

        internal sealed class TopologyTable : ITopologyTable2
        {
            public readonly List<TopologyRecord> Records = new List<TopologyRecord> ();

            /// <summary>
            /// Throws like the DTM table's lookup when the node ID is missing or appears twice.
            /// </summary>
            public ITopologyRecord2 this [ string nodeId ] => this.Records.Single (r => r.NodeID == nodeId);

            public ITopologyRecord2 this [ int index ] => this.Records [ index ];

            public ITopologyRecord2 Add (string nodeId)
            {
                var record = new TopologyRecord { NodeID = nodeId };
                this.Records.Add (record);
                return record;
            }

            public void Remove (string nodeId) => this.Records.RemoveAll (r => r.NodeID == nodeId);

            public int Count () => this.Records.Count;
        }
    }

    /// <summary>
    /// Members returning null stand for services these tests never supply. The settable ones let a
    /// test assign a database or GUI before the frame is started.
    /// </summary>
    internal sealed class TestEnvironment : IEnvironment
    {
        public IDBAdapter2 Database { get; set; } = new MemoryDbAdapter ();

        public IEnvironmentGui EnvironmentGui { get; set; }

        public IEnvironmentCommChannels EnvironmentCommChannels => null;

        public ICustomBusAddressProvider CustomBusAddressProvider { get; set; }

        public IDTMCallbackInterceptor CallbackInterceptor => null;

        public IClrExtensionManager ClrExtensionManager => null;

        public IMultiUserEnvironment MultiUserEnvironment => null;
    }
}
