/*
 * Holds FDT 1.2.x specific device data, keeping each complex value both as a live object and as a
 * JSON string. The [DataMember] JSON strings are the serialized form. The [NotMapped] object
 * properties deserialize lazily from those strings on first read and cache the result. While the
 * shared EnforceSerializing flag is set, each read of a JSON property re-serializes the cached
 * object. ProgId and DeviceTypeXml are plain stored strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace lorveZa.Model.Device.Fdt
{
    [DataContract]
    public class Fdt12xSpecificExtension : FdtSpecificExtension
    {
        public Fdt12xSpecificExtension()
        {
            // Marks the instance as FDT 1.2.x; the base setter is protected, so the version is
            // fixed here by the constructor.
            FdtVersion = FdtVersion.Fdt12x;
        }

        [NotMapped]
        private Fdt12xDtmInfo _dtmInfo = null;

        [NotMapped]
        private string _dtmInfoJson = null;

        [NotMapped]
        private List<string> _deviceIdentificationXmls = null;

        [NotMapped]
        private string _deviceIdentificationXmlsJson = null;

        private string progId = null;
        [DataMember]
        public virtual string ProgId
        {
            get
            {
                return progId;
            }

            set
            {
                progId = value;
            }
        }

        private string deviceTypeXml;
        [DataMember]
        public string DeviceTypeXml
        {
            get
            {
                return deviceTypeXml;
            }

            set
            {
                deviceTypeXml = value;
            }
        }



        /// <summary>
        /// DTM information
        /// </summary>
        [NotMapped]
        public virtual Fdt12xDtmInfo DtmInfo
        {
            get
            {
                // Deserializes only when nothing is cached and JSON exists, so a null or empty
                // DtmInfoJson leaves the result null; once an object is cached, later writes to
                // DtmInfoJson do not refresh it.
                if (_dtmInfo == null && !string.IsNullOrEmpty(DtmInfoJson))
                    _dtmInfo = JsonConvert.DeserializeObject<Fdt12xDtmInfo>(DtmInfoJson, new FixedJsonVersionConverter());
                return _dtmInfo;
            }
            set
            {
                _dtmInfo = value;
            }
        }

        /// <summary>
        /// DtmInfo Json
        /// </summary>
        [DataMember]
        public string DtmInfoJson
        {
            get
            {
                // With the flag on and an object cached, every read replaces the stored string
                // with a fresh serialization, so a string assigned through the setter is
                // overwritten; with the flag off the stored string is returned unchanged even
                // after the object was edited.
                if (EnforceSerializing)
                {
                    if (_dtmInfo!=null)
                    {
                        _dtmInfoJson = JsonConvert.SerializeObject(_dtmInfo);                        
                    }
                }
                return _dtmInfoJson;
            }
            set
            {
                _dtmInfoJson = value;
            }
        }

        /// <summary>
        /// Device identification XMLs
        /// </summary>
        [NotMapped]
        public virtual List<string> DeviceIdentificationXmls
        {
            get
            {
                // Same lazy rule as DtmInfo: a null or empty JSON string yields null, whereas the
                // JSON text [] gives an empty list that is then cached.
                if (_deviceIdentificationXmls == null && !string.IsNullOrEmpty(DeviceIdentificationXmlsJson))
                    _deviceIdentificationXmls = JsonConvert.DeserializeObject<List<string>>(DeviceIdentificationXmlsJson, new FixedJsonVersionConverter());
                return _deviceIdentificationXmls;
            }
            set
            {
                _deviceIdentificationXmls = value;
            }
        }

        /// <summary>
        /// DeviceIdentificationXmls Json
        /// </summary>
        [DataMember]
        public string DeviceIdentificationXmlsJson
        {
            get
            {
                if (EnforceSerializing)
                {
                    if (_deviceIdentificationXmls != null)
                    {
                        _deviceIdentificationXmlsJson = JsonConvert.SerializeObject(_deviceIdentificationXmls);
                    }
                }
                return _deviceIdentificationXmlsJson;
            }
            set
            {
                _deviceIdentificationXmlsJson = value;
            }
        }
    }
}
