/*
 * Lists the kinds of device a DTM can be classified as. Process devices are numbered 0 to 45 and
 * factory automation devices 46 to 62, with Unknown at 63. DataContract on the enum and EnumMember
 * on every member let DataContractSerializer write and read these values. That serializer writes a
 * member by its name, so renaming a member changes serialized data just as renumbering does.
 */
using System;
using System.Runtime.Serialization;

namespace lorveZa.Model.Device.Fdt
{
    /// <summary>
    /// Device Classifications
    /// </summary>
    [DataContract]
    [Flags]
    public enum DeviceClassification
    {
        #region Process_Devices

        /// <summary>
        /// Every member carries an explicit number, and the number is what is stored and exchanged.
        /// Renumbering or reordering members would change the meaning of existing data.
        /// </summary>
        [EnumMember]
        Flow = 0,

        /// <summary>
        /// Because Flow is 0, default(DeviceClassification), such as an unset field, reads as Flow
        /// and not as Unknown.
        /// </summary>
        [EnumMember]
        Level = 1,

        [EnumMember]
        Pressure = 2,

        [EnumMember]
        Temperature = 3,

        [EnumMember]
        Valve = 4,

        [EnumMember]
        Positioner = 5,

        [EnumMember]
        Actuator = 6,

        /// <summary>
        /// Nc_rc keeps its underscore and casing, and since its name is what the serializer writes,
        /// it has to stay exactly as it is.
        /// </summary>
        [EnumMember]
        Nc_rc = 7,

        [EnumMember]
        Encoder = 8,

        [EnumMember]
        SpeedDrive = 9,

        [EnumMember]
        Hmi = 10,

        [EnumMember]
        AnalogInput = 11,

        [EnumMember]
        AnalogOutput = 12,

        [EnumMember]
        DigitalInput = 13,

        [EnumMember]
        DigitalOutput = 14,

        [EnumMember]
        ElectrochemicalAnalyser = 15,

        [EnumMember]
        Specific = 16,

        [EnumMember]
        Universal = 17,

        [EnumMember]
        Analyser = 18,

        [EnumMember]
        RemoteIO = 19,

        [EnumMember]
        AnalogCombinedIO = 20,

        [EnumMember]
        DigitalCombinedIO = 21,

        [EnumMember]
        Recorder = 22,

        [EnumMember]
        Controller = 23,

        [EnumMember]
        Angle = 24,

        [EnumMember]
        LimitSwitch = 25,

        [EnumMember]
        Converter = 26,

        [EnumMember]
        Motor = 27,

        [EnumMember]
        Switchboard = 28,

        [EnumMember]
        CircuitBreaker = 29,

        [EnumMember]
        PowerMonitoring = 30,

        [EnumMember]
        DistributionPanel = 31,

        [EnumMember]
        Contactor = 32,

        [EnumMember]
        ProtectionStarter = 33,

        [EnumMember]
        SoftStarter = 34,

        [EnumMember]
        Drive = 35,

        [EnumMember]
        AxisControl = 36,

        [EnumMember]
        MotorControlCenter = 37,

        [EnumMember]
        ControlValve = 38,

        [EnumMember]
        Electrical = 39,

        [EnumMember]
        Density = 40,

        [EnumMember]
        Quality = 41,

        [EnumMember]
        SpeedOrRotaryFrequency = 42,

        [EnumMember]
        Radiation = 43,

        [EnumMember]
        WeightMass = 44,

        /// <summary>
        /// DistanceOrPositionPresence at 45 is the last process device; the factory automation
        /// range begins at the next number.
        /// </summary>
        [EnumMember]
        DistanceOrPositionPresence = 45,

        #endregion

        #region Factory_Automation_Devices

        /// <summary>
        /// Factory automation members continue the same numbering straight on from the process
        /// devices, starting at 46. New members should append after Gateway = 62 to avoid reusing a
        /// number.
        /// </summary>
        [EnumMember]
        PushButton = 46,

        [EnumMember]
        Joystick = 47,

        [EnumMember]
        Keypad = 48,

        [EnumMember]
        PilotLight = 49,

        [EnumMember]
        StackLight = 50,

        [EnumMember]
        Display = 51,

        [EnumMember]
        CombinedButtonsAndLights = 52,

        [EnumMember]
        OperatorStation = 53,

        [EnumMember]
        GeneralInput = 54,

        [EnumMember]
        GeneralOutput = 55,

        [EnumMember]
        CombinedInputOutput = 56,

        [EnumMember]
        Relay = 57,

        [EnumMember]
        Timer = 58,

        [EnumMember]
        Scanner = 59,

        [EnumMember]
        ProgrammableController = 60,

        [EnumMember]
        CommunicationAdapter = 61,

        /// <summary>
        /// Gateway at 62 closes the factory automation range.
        /// </summary>
        [EnumMember]
        Gateway = 62,

        /// <summary>
        /// Unknown takes 63, the value right after Gateway, so the next free number for a new
        /// member is 64.
        /// </summary>
        [EnumMember]
        Unknown = 63

        #endregion
    }
}
