// Stand-in for the FDT standard's storage types (namespace Fdt.Frame.Storage), written from the repo's callers.
using System;
using System.Runtime.Serialization;

namespace Fdt.Frame.Storage
{
    [Serializable]
    [DataContract]
    public class DataSubsetInfo : FdtDatatype<DataSubsetInfo>
    {
    }
}
