using System;

namespace MelmeNix.Runtime.Callbacks
{
    /// <summary>
    /// The database a frame keeps its projects in (FDT 2 project file).
    /// </summary>
    public interface IDBAdapter2
    {
        IDTMCatalogRecord2 GetDtmCatalogRecord ();

        /// <summary>
        /// Creates an empty project with this name, locked for the user.
        /// </summary>
        IProjectRecord2 CreateNewProjectRecord (string projectName, UserInformation userInformation);

        /// <summary>
        /// Opens a project; null with the competing users when the access can not be granted.
        /// </summary>
        IProjectRecord2 GetProjectRecord (string projectName, UserInformation userInformation, DataAccessModeEnum dataAccessMode, out UserInformation [ ] competitiveUser);

        void DeleteProjectRecord (string projectName);
    }

    /// <summary>
    /// A record that a user locks to change it.
    /// </summary>
    public interface IDBRecord2
    {
        DBRecordEvents2 Events { get; }

        bool IsLocked { get; }

        bool Lock (UserInformation userInformation, out UserInformation lockedByUser);

        void Unlock ();

        void TriggerDataChangedEvent (string changedData, string changeInfo);
    }

    public interface IDTMCatalogRecord2 : IDBRecord2, IDisposable
    {
        string Load ();

        void Save (string content);
    }

    public interface IProjectRecord2 : IDBRecord2, IDisposable
    {
        string ProjectName { get; }

        string ProjectID { get; }

        IDTMTable2 DTMTable { get; }

        ITopologyTable2 TopologyTable { get; }

        void SaveEngineeringData (byte [ ] projectData);

        byte [ ] LoadEngineeringData ();

        void SaveCustomAttributes (string xmlCustomAttributes);

        string LoadCustomAttributes ();
    }

    public interface IDTMTable2
    {
        IDTMRecord2 this [ string dtmId ] { get; }

        IDTMRecord2 this [ int index ] { get; }

        IDTMRecord2 Add (string dtmId);

        void Remove (string dtmId);

        int Count ();
    }

    public interface IDTMRecord2 : IDBRecord2
    {
        string DTMID { get; }

        IDTMInstanceData InstanceData { get; }

        void SaveEngineeringData (byte [ ] engineeringData);

        byte [ ] LoadEngineeringData ();

        void SaveCustomAttributes (string customAttributesData);

        string LoadCustomAttributes ();
    }

    /// <summary>
    /// The data set of a DTM instance: named data blocks, read when needed.
    /// </summary>
    public interface IDTMInstanceData
    {
        Guid FormatId { get; set; }

        IDTMInstanceDataRecord this [ int index ] { get; }

        IDTMInstanceDataRecord this [ string key ] { get; }

        IDTMInstanceDataRecord Add (string key);

        void Remove (string key);

        int Count ();
    }

    public interface IDTMInstanceDataRecord
    {
        string Key { get; }

        string Descriptor { get; set; }

        byte [ ] ReadData ();

        void WriteData (byte [ ] data);
    }

    public interface ITopologyTable2
    {
        ITopologyRecord2 this [ string nodeId ] { get; }

        ITopologyRecord2 this [ int index ] { get; }

        ITopologyRecord2 Add (string nodeId);

        void Remove (string nodeId);

        int Count ();
    }

    public interface ITopologyRecord2 : IDBRecord2
    {
        string NodeID { get; }

        void SaveEngineeringData (byte [ ] engineeringData);

        byte [ ] LoadEngineeringData ();

        void SaveCustomAttributes (string customAttributesData);

        string LoadCustomAttributes ();
    }

    public delegate void DBRecordLockEventHandler2 (IDBRecord2 record, UserInformation userInformation);

    public delegate void DBRecordDataChangedEventHandler2 (IDBRecord2 record, UserInformation userInformation, string changedData, string changeInfo);

    /// <summary>
    /// Events of a record: locked, unlocked, data changed.
    /// </summary>
    public class DBRecordEvents2
    {
        public event DBRecordLockEventHandler2 Locked;

        public event DBRecordLockEventHandler2 Unlocked;

        public event DBRecordDataChangedEventHandler2 DataChanged;

        public void OnLocked (IDBRecord2 record, UserInformation userInformation)
        {
            DBRecordLockEventHandler2 handler = this.Locked;
            if (handler != null)
            {
                handler (record, userInformation);
            }
        }

        public void OnUnlocked (IDBRecord2 record, UserInformation userInformation)
        {
            DBRecordLockEventHandler2 handler = this.Unlocked;
            if (handler != null)
            {
                handler (record, userInformation);
            }
        }

        public void OnDataChanged (IDBRecord2 record, UserInformation userInformation, string changedData, string changeInfo)
        {
            DBRecordDataChangedEventHandler2 handler = this.DataChanged;
            if (handler != null)
            {
                handler (record, userInformation, changedData, changeInfo);
            }
        }
    }
}

namespace MelmeNix.Runtime.Callbacks
{
    /// <summary>
    /// Id of an image (bitmap) a DTM provides, kept with the project's DTM bitmaps; the values
    /// come from the DTMs.
    /// </summary>
    public enum FdtImageId
    {
    }
}
