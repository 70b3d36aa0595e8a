// Stand-in for the FDT standard's base of data contracts (Fdt.FdtDatatype<T>), written from the repo's callers.
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Fdt
{
    /// <summary>
    /// Base of the FDT data contracts. A data type clones itself through its data contract.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class FdtDatatype<T>
    {
        /// <summary>
        /// Returns a deep copy made by serializing and deserializing the data contract.
        /// </summary>
        public T Clone()
        {
            var serializer = new DataContractSerializer(GetType());
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, this);
                stream.Position = 0;
                return (T)(object)serializer.ReadObject(stream);
            }
        }
    }
}
