namespace MelmeNix.Runtime
{
    /// <summary>
    /// State of a DTM instance, as the runtime reports it. The order counts: callers compare
    /// states by value. A DTM that failed or is gone is below <see cref="NotRunning"/>; every
    /// state from <see cref="Offline"/> on means a started DTM; up to 2 (going online) the DTM
    /// is not connected, from <see cref="AUTODETECT_RUNNING"/> on it is connected or busy with
    /// its device. Names of older runtime versions stand for the same state.
    /// </summary>
    public enum DTMStateEnum
    {
        /// <summary>
        /// No state known; below Offline, so no comparison counts it as started.
        /// </summary>
        NOT_DEFINED = -1,
        DtmNotInstalled = -2,
        OpenFailed = -3,
        Terminated = -4,
        DTMDestroyed = -5,
        NeverAddressed = DtmNotInstalled,
        NOTACCESSABLE = -7,

        NotRunning = 0,
        NOT_RUNNING = NotRunning,

        /// <summary>
        /// Started, not connected.
        /// </summary>
        Offline,
        DTMRunning = Offline,
        OFFLINE_RUNNING = Offline,
        DTMGoingOnline,

        /// <summary>
        /// Connected to its device, or busy with it.
        /// </summary>
        AUTODETECT_RUNNING,
        OnlineAssigned,
        DTMOnline = OnlineAssigned,
        IDLEONLINE = OnlineAssigned,
        OnlineChanged,
        OnlineConfigConsistent,
        OnlineConfigFaulty,
        OnlineConsistencyCalculation,
        DTMCommunicationSet,
        DTMCommProblemDetected,
        DTMGoingOffline,
        DTMBusy,
        DTM_BUSY = DTMBusy,
        Upload,
        Download,
        Communication,
        BrowseCommunication,
        ServiceExecuting,
        OFFLINEWITHDATAONLINE,
        BUSSYONLINE,
        INPROCESSONLINE,
        INMASTERDMODE,
    }

    /// <summary>
    /// How a project, catalogue or record is accessed. Higher values allow more.
    /// </summary>
    public enum DataAccessModeEnum
    {
        NotInitialized = 0,
        None = NotInitialized,
        Read,
        ReadOnly = Read,
        dataAccessModeReadOnly = Read,
        ReadAll,
        ExclusiveRead,
        Normal,
        Modify,
        ReadAndWrite = Modify,
        ReadWrite,
        Device = ReadWrite,
        Edit = ReadWrite,
        Online = ReadWrite,
        OnLine = Online,
        Multi = Online,
        SaveAs,
    }

    /// <summary>
    /// Role of the user working with the frame, lowest rights first. The account manager (056)
    /// and the dialogs and views (076, 077) spell some roles differently: those names stand for
    /// the same role.
    /// </summary>
    public enum UserRoleEnum
    {
        None = 0,
        Observer,
        Viewer = Observer,
        Operator,
        Maintenance,
        MaintenanceEngineer = Maintenance,
        Engineer,
        PlanningEngineer = Engineer,
        OemStaff,
        Service = OemStaff,
        Satadmin = OemStaff,
        Administrator,
        Administrators = Administrator,
    }

    /// <summary>
    /// Kind of a logged event.
    /// </summary>
    public enum LogEventTypeEnum
    {
        Informational = 0,
        Information = Informational,
        Info = Informational,
        INFO = Informational,
        info = Informational,
        InformationDiagnostic,
        Warning,
        Error,
        ERROR = Error,
        Exception,
        Event,
        Break,
        CommData,
        Layer,
        Port,
    }

    /// <summary>
    /// Whether a DTM's device identity was checked against the connected device.
    /// </summary>
    public enum DTMIdentificationStateEnum
    {
        NotIdentified = 0,
        Identified,
        IdentificationFailed,
    }

    /// <summary>
    /// State of a project file on disk.
    /// </summary>
    public enum ProjectFileState
    {
        NotExist = 0,
        ReadOnly,
        ProjectFileStateReadOnly = ReadOnly,
        Writable,
        ProjectFileStateReadWrite = Writable,
    }
}
