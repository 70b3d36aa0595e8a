// Stand-in for the FDT standard's DTM types (namespace Fdt.Dtm), written from the repo's callers.
using System;
using System.Runtime.Serialization;
using Fdt.Deployment;

namespace Fdt.Dtm
{
    /// <summary>
    /// Category of a DTM's device type. The frame's parts name some categories differently: those
    /// names stand for the same category.
    /// </summary>
    public enum DtmCategory
    {
        NotDefined,
        Device,
        TypeDevice = Device,
        FieldDevice = Device,
        Communication,
        Master = Communication,
        CommServer = Communication,
        Host = Communication,
        DeviceProtocolDriver = Communication,
        CommunicationDevice = Communication,
        Gateway,
        GatewayDriver = Gateway,
        GatewayDevice = Gateway,
        Channel,
        Fdt1,
        Fdt2Gateway,
        CompositeDeviceDTM,
        Module,
        SystemModule = Module,
        GenericBlock,
        BlockDevice = GenericBlock,
        GatewaySegment,
        DeviceOrGateway,
        HostSubnetwork,
        FieldBus,
        Accessory,
        NetworkSubnetwork,
        HandheldTerminal
    }

    /// <summary>
    /// Which online data transfers a DTM supports.
    /// </summary>
    public enum SupportedTransfer
    {
        Upload,
        Download,
        DownloadUpload
    }

    public enum OnlineState
    {
        Disconnected,
        Connecting,
        Connected,
        ConnectedCheckingDevice,
        Disconnecting,
        Disturbed,
        StandBy
    }

    public enum ConnectMode
    {
        Online,
        Automatic,
        LogIn,
        Parameterize
    }

    public enum ParametersSummaryState
    {
        ValueIsChanged,
        Invalid,
        Insecure,
        ValueLimitReached
    }

    public enum StatusFlag
    {
        NoProblem,
        CheckFunction,
        OutOfSpecification,
        MaintenanceRequired,
        Failure
    }

    public enum DeviceSupportLevel
    {
        Ident,
        Deprecated
    }

    [Flags]
    public enum DtmMessageTypes
    {
    }

    /// <summary>
    /// Status read from a device.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DeviceStatus : FdtDatatype<DeviceStatus>
    {
        [DataMember]
        public StatusFlag StatusFlag { get; set; }
    }

    /// <summary>
    /// Data set format of a device type.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DatasetFormat : FdtDatatype<DatasetFormat>
    {
        [DataMember]
        public Guid Id { get; set; }
    }

    /// <summary>
    /// The data set format a device type writes and the formats it can read.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DatasetFormats : FdtDatatype<DatasetFormats>
    {
        [DataMember]
        public DatasetFormat Used { get; set; }

        [DataMember]
        public FdtList<DatasetFormat> ReadSupported { get; set; }
    }

    /// <summary>
    /// The COM ProgId of an FDT 1.2 DTM.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ProgId : FdtDatatype<ProgId>
    {
        [DataMember]
        public string Id { get; set; }
    }

    /// <summary>
    /// Classification of a device type.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DeviceClassification : FdtDatatype<DeviceClassification>
    {
        /// <summary>
        /// Classification ids; 0 to 62 share names and numbers with the neutral device classifications
        /// the catalogue maps them to.
        /// </summary>
        public enum ClassificationId
        {
            Flow = 0,
            Level = 1,
            Pressure = 2,
            Temperature = 3,
            Valve = 4,
            Positioner = 5,
            Actuator = 6,
            Nc_rc = 7,
            Encoder = 8,
            SpeedDrive = 9,
            Hmi = 10,
            AnalogInput = 11,
            AnalogOutput = 12,
            DigitalInput = 13,
            DigitalOutput = 14,
            ElectrochemicalAnalyser = 15,
            Specific = 16,
            Universal = 17,
            Analyser = 18,
            RemoteIO = 19,
            AnalogCombinedIO = 20,
            DigitalCombinedIO = 21,
            Recorder = 22,
            Controller = 23,
            Angle = 24,
            LimitSwitch = 25,
            Converter = 26,
            Motor = 27,
            Switchboard = 28,
            CircuitBreaker = 29,
            PowerMonitoring = 30,
            DistributionPanel = 31,
            Contactor = 32,
            ProtectionStarter = 33,
            SoftStarter = 34,
            Drive = 35,
            AxisControl = 36,
            MotorControlCenter = 37,
            ControlValve = 38,
            Electrical = 39,
            Density = 40,
            Quality = 41,
            SpeedOrRotaryFrequency = 42,
            Radiation = 43,
            WeightMass = 44,
            DistanceOrPositionPresence = 45,
            PushButton = 46,
            Joystick = 47,
            Keypad = 48,
            PilotLight = 49,
            StackLight = 50,
            Display = 51,
            CombinedButtonsAndLights = 52,
            OperatorStation = 53,
            GeneralInput = 54,
            GeneralOutput = 55,
            CombinedInputOutput = 56,
            Relay = 57,
            Timer = 58,
            Scanner = 59,
            ProgrammableController = 60,
            CommunicationAdapter = 61,
            Gateway = 62,
            BusInterface = 63,
            Diagnosis = 64
        }

        public DeviceClassification()
        {
        }

        public DeviceClassification(ClassificationId id)
        {
            Id = id;
        }

        [DataMember]
        public ClassificationId Id { get; set; }
    }

    /// <summary>
    /// Base of the type information of a DTM (device, module or block type).
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(DeviceTypeInfo))]
    [KnownType(typeof(ModuleTypeInfo))]
    [KnownType(typeof(BlockTypeInfo))]
    public abstract class TypeInfo : FdtDatatype<TypeInfo>
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Vendor { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public DtmCategory Category { get; set; }

        [DataMember]
        public DatasetFormats DatasetFormats { get; set; }
    }

    /// <summary>
    /// Type information of a device type.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DeviceTypeInfo : TypeInfo
    {
        public DeviceTypeInfo()
        {
            DeviceClassifications = new FdtList<DeviceClassification>();
            BusCategories = new FdtList<BusCategory>();
            Bitmaps = new FdtList<FdtBitmapInfo>();
        }

        [DataMember]
        public FdtList<DeviceClassification> DeviceClassifications { get; set; }

        [DataMember]
        public FdtList<BusCategory> BusCategories { get; set; }

        /// <summary>
        /// The pictures of the device that the DTM holds; the DTM gives their bytes by id.
        /// </summary>
        [DataMember]
        public FdtList<FdtBitmapInfo> Bitmaps { get; set; }
    }

    /// <summary>
    /// Names one picture that a DTM holds.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FdtBitmapInfo : FdtDatatype<FdtBitmapInfo>
    {
        [DataMember]
        public string Id { get; set; }
    }

    [Serializable]
    [DataContract]
    public class ModuleTypeInfo : TypeInfo
    {
    }

    [Serializable]
    [DataContract]
    public class BlockTypeInfo : TypeInfo
    {
    }

    /// <summary>
    /// Reference to a class in a deployed assembly.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DynamicClassReference : FdtDatatype<DynamicClassReference>
    {
        [DataMember]
        public AssemblyInfo AssemblyInfo { get; set; }

        [DataMember]
        public string ClassName { get; set; }
    }

    /// <summary>
    /// Identification read from a device during a scan.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DeviceScanInfo : FdtDatatype<DeviceScanInfo>
    {
        public DeviceScanInfo()
        {
            ProtocolSpecificProperties = new FdtList<ProtocolSpecificProperty>();
        }

        [DataMember]
        public Guid ProtocolId { get; set; }

        [DataMember]
        public Network.DeviceAddress Address { get; set; }

        [DataMember]
        public FdtList<ProtocolSpecificProperty> ProtocolSpecificProperties { get; set; }

        [DataMember]
        public ScanIdentAttribute ManufacturerId { get; set; }

        [DataMember]
        public ScanIdentAttribute DeviceTypeId { get; set; }

        [DataMember]
        public ScanIdentAttribute ProtocolIdentificationProfile { get; set; }

        [DataMember]
        public ScanIdentAttribute SoftwareRevision { get; set; }

        [DataMember]
        public ScanIdentAttribute HardwareRevision { get; set; }

        [DataMember]
        public ScanIdentAttribute SerialNumber { get; set; }
    }

    /// <summary>
    /// A protocol specific value read from a device.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ProtocolSpecificProperty : FdtDatatype<ProtocolSpecificProperty>
    {
        [DataMember]
        public string ProtocolSpecificName { get; set; }

        [DataMember]
        public string Value { get; set; }
    }

    /// <summary>
    /// Identification of a device type as a DTM declares it.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DeviceIdentInfo : FdtDatatype<DeviceIdentInfo>
    {
        [DataMember]
        public Guid ProtocolId { get; set; }
    }

    [Serializable]
    [DataContract]
    public class DtmRequestMessage : FdtDatatype<DtmRequestMessage>
    {
    }

    [Serializable]
    [DataContract]
    public class DtmResponseMessage : FdtDatatype<DtmResponseMessage>
    {
    }

    [Serializable]
    [DataContract]
    public class DtmEventMessage : FdtDatatype<DtmEventMessage>
    {
    }

    public delegate void DtmUiEventOccuredEventHandler(FdtList<DtmEventMessage> eventMessages);

    /// <summary>
    /// Messaging between a DTM user interface and its DTM.
    /// </summary>
    public interface IDtmUiMessaging
    {
        event TransactionStartedEventHandler TransactionStarted;

        event TransactionCommittedEventHandler TransactionCommitted;

        event TransactionClosedEventHandler TransactionClosed;

        event DtmUiEventOccuredEventHandler DtmSpecificEventOccured;

        DtmMessageTypes UiMessageTypes { get; }

        IAsyncResult BeginSendMessages(FdtList<DtmRequestMessage> requests, ProgressCallback<FdtList<DtmResponseMessage>> progress, AsyncCallback callback, object asyncState);

        void CancelSendMessages(IAsyncResult asyncResult);

        FdtList<DtmResponseMessage> EndSendMessages(IAsyncResult asyncResult);
    }

    /// <summary>
    /// Private messaging with a DTM.
    /// </summary>
    public interface IDtmMessaging
    {
        DtmMessageTypes PrivateMessageTypes { get; }
    }

    /// <summary>
    /// What the frame tells a parent DTM about the DTMs below its channels.
    /// </summary>
    public interface IChildDtmEvents
    {
        /// <summary>
        /// DTMs were added below the channel: every DTM below it with its address, the new ones
        /// without. Returns the address the parent gives each new one.
        /// </summary>
        FdtList<Network.DeviceAddressInfo> OnChildrenAdded(string channelId, FdtList<Network.DeviceAddressInfo> channelChildren);
    }
    /// <summary>
    /// Information a DTM gives about itself.
    /// </summary>
    public interface IDtmInformation
    {
        /// <summary>
        /// The DTM itself: name, vendor, version.
        /// </summary>
        DtmInfo DtmInfo { get; }

        /// <summary>
        /// The device types the DTM serves; the frame's catalogue lists these.
        /// </summary>
        FdtList<DeviceTypeInfo> DeviceTypes { get; }

        /// <summary>
        /// The bytes of the picture with the id (see DeviceTypeInfo.Bitmaps); null when the DTM holds none.
        /// </summary>
        byte[] GetFdtBitmap(string id);
    }
    /// <summary>
    /// The FDT 2 DTM.
    /// </summary>
    public interface IDtm
    {
    }
    /// <summary>
    /// Container of DTM properties.
    /// </summary>
    [Serializable]
    [DataContract]
    public class PropertyContainer : FdtDatatype<PropertyContainer>
    {
    }
    /// <summary>
    /// Information about a DTM (vendor, version and the like) as its manifest declares it.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DtmInfo : FdtDatatype<DtmInfo>
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Vendor { get; set; }

        [DataMember]
        public string Version { get; set; }

        /// <summary>
        /// The FDT 1.2 DTMs whose instances this DTM can take over.
        /// </summary>
        [DataMember]
        public FdtList<ProgId> ProgIdsOfSupportedFdt1Dtms { get; set; }
    }
}
