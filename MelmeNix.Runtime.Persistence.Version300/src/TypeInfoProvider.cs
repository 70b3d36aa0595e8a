/*
 * Reads the device type information stored with a DTM, choosing how to read it from the DTM's FDT
 * version.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Fdt.Dtm;
using MelmeNix.Runtime.Exceptions;
using MelmeNix.Runtime.Persistence.Version300.TypeInfoProviders;

namespace MelmeNix.Runtime.Persistence.Version300
{
    /// <summary>
    /// The device type information stored with a DTM in engineering data of version 3.0; the
    /// FDT version of the DTM decides how it was written.
    /// </summary>
    public abstract class TypeInfoProvider
    {
        /// <summary>
        /// Gets or sets the category of the DTM.
        /// </summary>
        public DtmCategory DtmType { get; set; }

        /// <summary>
        /// Gets or sets the FDT version the DTM supports.
        /// </summary>
        public FDTVersion SupportedFdtVersion { get; set; }

        /// <summary>
        /// Reads the device type information of a DTM of the given FDT version from the stream.
        /// </summary>
        public static TypeInfoProvider Create (FDTVersion fdtVersion, IFormatter formatter, Stream stream)
        {
            // Only versions with major 2 or lower are accepted; null or, for example, major 3
            // throws.
            if (fdtVersion == null || fdtVersion.Major > 2)
            {
                throw new EngineeringDataReadException ("No device type information of FDT version " + fdtVersion + " can be read.");
            }

            // Every accepted version, 1.x and 2.x alike, is read by Fdt12XTypeInfoProvider.
            TypeInfoProvider provider = new Fdt12XTypeInfoProvider ();
            provider.Deserialize (fdtVersion, formatter, stream);
            return provider;
        }

        /// <summary>
        /// Reads from the stream at the position left by DtmEngineeringData.
        /// </summary>
        public abstract void Deserialize (FDTVersion fdtVersion, IFormatter formatter, Stream stream);

        /// <summary>
        /// Not called by the code that reads DTM data.
        /// </summary>
        public abstract void Serialize (IFormatter formatter, Stream stream);
    }
}
