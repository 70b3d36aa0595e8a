/*
 * Holds FDT 2.0 specific device data as three object/JSON pairs: DTM information, type information
 * and device identification. Each [NotMapped] object deserializes lazily from its [DataMember]
 * JSON string on first read and is then cached. While EnforceSerializing is set, each JSON read
 * re-serializes the cached object. Type information is polymorphic, so its getter chooses the
 * concrete class by inspecting the JSON text before deserializing.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Fdt.Dtm;
using Newtonsoft.Json;


namespace lorveZa.Model.Device.Fdt
{
    [DataContract]
    public class Fdt2SpecificExtension : FdtSpecificExtension
    {
        public Fdt2SpecificExtension()
        {
            // Fixes the version to FDT 2.0; the base class exposes only a protected setter.
            FdtVersion = FdtVersion.Fdt200;
        }


        [NotMapped]
        private DtmInfo _dtmInfo = null;

        [NotMapped]
        private string _dtmInfoJson = null;

        [NotMapped]
        private TypeInfo _typeInfo = null;

        [NotMapped]
        private string _typeInfoJson = null;

        [NotMapped]
        private DeviceIdentInfo _identInfo = null;

        [NotMapped]
        private string _identInfoJson = null;

        /// <summary>
        /// DtmInfo
        /// </summary>
        [NotMapped]
        public DtmInfo DtmInfo
        {
            get
            {
                // Runs only when nothing is cached and the JSON is non-empty; a cached object is
                // never rebuilt from a later DtmInfoJson assignment.
                if (_dtmInfo == null && !string.IsNullOrEmpty(DtmInfoJson))
                    _dtmInfo = JsonConvert.DeserializeObject<DtmInfo>(DtmInfoJson, new FixedJsonVersionConverter());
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
                // With the flag on, the cached object wins: each read overwrites the stored
                // string, so assigning JSON while an object is cached has no visible effect.
                if (EnforceSerializing)
                {
                    if (_dtmInfo != null)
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

        [NotMapped]
        public TypeInfo TypeInfo
        {
            get
            {
                if (_typeInfo == null && !string.IsNullOrEmpty(TypeInfoJson))
                {
                    // The concrete type is picked by plain substring search over the whole text,
                    // values included. Text containing "DeviceClassifications" becomes
                    // DeviceTypeInfo, even if it also contains "ModuleClassifications", since that
                    // test comes first. Text with only "ModuleClassifications" becomes
                    // ModuleTypeInfo, and anything else, such as {}, becomes BlockTypeInfo.
                    if (TypeInfoJson.Contains("DeviceClassifications"))
                        _typeInfo = JsonConvert.DeserializeObject<DeviceTypeInfo>(TypeInfoJson, new FixedJsonVersionConverter());
                    else if (TypeInfoJson.Contains("ModuleClassifications"))
                        _typeInfo = JsonConvert.DeserializeObject<ModuleTypeInfo>(TypeInfoJson, new FixedJsonVersionConverter());
                    else
                        _typeInfo = JsonConvert.DeserializeObject<BlockTypeInfo>(TypeInfoJson, new FixedJsonVersionConverter());
                }
                return _typeInfo;
            }
            set
            {
                _typeInfo = value;
            }
        }

        /// <summary>
        /// TypeInfo Json
        /// </summary>
        [DataMember]
        public string TypeInfoJson
        {
            get
            {
                if (EnforceSerializing)
                {
                    // Serializes the cached TypeInfo by its runtime subclass; reading it back
                    // depends on a classification property name appearing in this text, otherwise
                    // the getter above falls back to BlockTypeInfo.
                    if (_typeInfo != null)
                    {
                        _typeInfoJson = JsonConvert.SerializeObject(_typeInfo);                        
                    }
                }
                return _typeInfoJson;
            }
            set
            {
                _typeInfoJson = value;
            }
        }

        /// <summary>
        /// Device Identification
        /// </summary>
        [NotMapped]
        public DeviceIdentInfo IdentInfo
        {
            get
            {
                // Same lazy, cache-once rule as DtmInfo; a null or empty IdentInfoJson yields
                // null.
                if (_identInfo == null && !string.IsNullOrEmpty(IdentInfoJson))
                    _identInfo = JsonConvert.DeserializeObject<DeviceIdentInfo>(IdentInfoJson, new FixedJsonVersionConverter());
                return _identInfo;
            }
            set
            {
                _identInfo = value;
            }
        }

        /// <summary>
        /// IdentInfo Json
        /// </summary>
        [DataMember]
        public string IdentInfoJson
        {
            get
            {
                if (EnforceSerializing)
                {
                    if (_identInfo != null)
                    {
                        _identInfoJson = JsonConvert.SerializeObject(_identInfo);                        
                    }
                }
                return _identInfoJson;
            }
            set
            {
                _identInfoJson = value;
            }
        }

    }

    /// <summary>
    /// Device Type information 
    /// </summary>
    [DataContract]
    public class Fdt2DtmInfo
    {
    }
}
