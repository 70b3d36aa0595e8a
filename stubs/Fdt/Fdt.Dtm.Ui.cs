// Stand-in for the FDT standard's DTM user interface types (namespace Fdt.Dtm.Ui), written from the repo's callers.
using System;

namespace Fdt.Dtm.Ui
{
    /// <summary>
    /// Where the data a DTM user interface shows comes from.
    /// </summary>
    public enum DataSource
    {
        ActualDataSet,
        LockedDataSet,
        Device,
        LockedDevice,
        ActualDataSetAndDevice,
        LockedDataSetAndDevice
    }

    public delegate void CloseMeRequestHandler(Guid invokeId);
}
