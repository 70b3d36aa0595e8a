// Stand-in for the FDT standard's data access types (namespace Fdt.Dtm.DataAccess), written from the repo's callers.
using System;

namespace Fdt.Dtm.DataAccess
{
    public enum ModificationInDtm
    {
        Equal,
        Yes
    }

    public enum ModificationInDevice
    {
        NotModified
    }

    public interface IDeviceData
    {
        ModificationInDevice ModifiedInDevice { get; }
    }

    public interface IInstanceData
    {
        ModificationInDtm ModifiedInDtm { get; }
    }
}
