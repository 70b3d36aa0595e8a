/*
 * Exposes the DevExpress grids for the device catalog, monitor and error log, the network tree
 * list, and a GridControlLocated event.
 */
using System;
using DevExpress.Xpf.Grid;

namespace MelmeNix.Application.Infrastructure
{
    public interface IGridControlProvider
    {
        GridControl DeviceCatalogGrid { get; }

        GridControl MonitorGrid { get; }

        GridControl ErrorLogGrid { get; }

        TreeListControl NetworkViewGrid { get; }

        event EventHandler GridControlLocated;
    }
}
