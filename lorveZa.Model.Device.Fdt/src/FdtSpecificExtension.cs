/*
 * Abstract base for the FDT-specific device extensions, holding the device identifier, FDT version
 * and device classification shared by both subclasses, plus the flag that governs their JSON
 * properties.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorveZa.Model.Device.Fdt
{
    /// <summary>
    /// Technology specific extension of generic device entity for technology "FDT"
    /// </summary>
    [DataContract]
    [KnownType(typeof(Fdt2SpecificExtension))]
    [KnownType(typeof(Fdt12xSpecificExtension))]
    public abstract class FdtSpecificExtension : TechnologySpecificExtension
    {
        /// <summary>
        /// Static, so one setting governs the JSON getters of every instance of both subclasses at
        /// once; setting it false makes those getters return the last stored string instead of
        /// re-serializing.
        /// </summary>
        [NotMapped]
        public static bool EnforceSerializing = true;


        private string deviceId;
        /// <summary>
        /// Unique device identifier
        /// </summary>
        [DataMember]
        public string DeviceId
        {
            get
            {
                return deviceId;
            }

            set
            {
                deviceId = value;
            }
        }


        private FdtVersion fdtVersion;
        /// <summary>
        /// Not a DataMember, so it is absent from the data contract; the value comes from the
        /// concrete subclass constructor.
        /// </summary>
        public FdtVersion FdtVersion
        {
            get
            {
                return fdtVersion;
            }

            protected set
            {
                fdtVersion = value;
            }
        }

        private DeviceClassification classifications;
        /// <summary>
        /// Device classification
        /// </summary>
        [DataMember]
        public virtual DeviceClassification Classifications
        {
            get
            {
                return classifications;
            }

            set
            {
                classifications = value;
            }
        }
    }
}
