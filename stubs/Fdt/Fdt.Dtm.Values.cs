// Stand-in for the FDT standard's value types (namespace Fdt.Dtm.Values), written from the repo's callers.
using System;
using System.Runtime.Serialization;

namespace Fdt.Dtm.Values
{
    [Serializable]
    [DataContract]
    public class ValueElement : FdtDatatype<ValueElement>
    {
    }
}
