using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.IO;
using Fdt.Dtm.Network;
using SydaRio.BinarySerialization;
using System.ComponentModel.Design.Serialization;
using System.Xml.Serialization;
using Fdt.Dtm;
using SydaRio.BinarySerialization.TypeBinders;
using MelmeNix.Runtime.Exceptions;
using Fdt;

namespace MelmeNix.Runtime.Persistence.Version300.TypeInfoProviders
{
    /// <summary>
    /// Encapsulates all meta data that are related to the FDT version 1.2.x or
    /// 2.0.x FDT specification.
    /// </summary>
    public sealed class Fdt12XTypeInfoProvider : TypeInfoProvider
    {
        private string m_dtmProgId;
        private string m_xmlDeviceTypeInfo;

        #region operations
        /// <summary>
        /// Read project meta data from the <see cref="Deserialize"/> parameter bytes.
        /// </summary>
        /// <param name="fdtVersion">FDT version to which the serialized data refers.</param>
        /// <param name="formatter">A <see cref="IFormatter"/>.</param>
        /// <param name="stream">A project stream.</param>
        public override void Deserialize(FDTVersion fdtVersion, IFormatter formatter, Stream stream)
        {
            DtmType = (DtmCategory)formatter.Deserialize(stream);
            
            SetDtmProgId((string)formatter.Deserialize(stream));
            SetXmlDeviceTypeInfo((string)formatter.Deserialize(stream));
            try
            {
                MmBinaryFormatter mFormatter = (MmBinaryFormatter)formatter;
                ITypeWhiteList whitelist;
                whitelist = mFormatter.TypeWhiteList;
                whitelist.AddTrustedType(typeof(FDTVersion), true);

                whitelist.AddTrustedTypeMapping(StringLiterals.ClassNames.MelmeNix.FDTVersion, StringLiterals.Constants.FDT_VERSION_3_X_INTERFACES_ASSEMBLY_NAME, true, typeof(FDTVersion));

                FDTVersion fv = (FDTVersion)formatter.Deserialize(stream);
                SupportedFdtVersion = EnsureDefaultFdtVersion(fv);
            }
            catch (System.Reflection.TargetInvocationException)
            {
                SupportedFdtVersion = fdtVersion;
            }
           
        }
        private FDTVersion EnsureDefaultFdtVersion(FDTVersion fdtVersion)
        {
            // When the FDT version of the project is loaded from a file saved with an older version, the Major number is deserialized with
            // value 0, i.e. 'undefined'. In this case we always return FDT version '1.2'.
            if (fdtVersion == null || fdtVersion.Major == 0)
                return FDTVersion.FdtVersion12;
            else
                return fdtVersion;
        }
        #endregion operations

        #region accessors/mutators
        /// <summary>
        /// Gets the ProgId.
        /// </summary>
        public string DtmProgId
        {
            get { return m_dtmProgId; }
        }
        private void SetDtmProgId(string value)
        {
            m_dtmProgId = value;
        }
        /// <summary>
        /// Gets the XML device type info.
        /// </summary>
        public string XmlDeviceTypeInfo
        {
            get { return m_xmlDeviceTypeInfo; }
        }
        private void SetXmlDeviceTypeInfo(string value)
        {
            m_xmlDeviceTypeInfo = value;
        }
        #endregion accessors/mutators

        /// <summary>
        /// Serializes the specified format.
        /// </summary>
        /// <param name="formatter">The formatter.</param>
        /// <param name="stream">The stream.</param>
        public override void Serialize(IFormatter formatter, Stream stream)
        {
            throw new NotSupportedException(Fdt.PlatformContext.Message.SERIALIZE_METHOD_NOT_SUPPORTED);
        }
    }
}
