/*
 * Groups the application's four named grids and reports which one is active; ActiveGridChanged
 * announces each switch of ActiveGrid.
 */
using System;
using System.ComponentModel;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Interface for grid aggregation.
    /// </summary>
    public interface IContextualGridGroup : INotifyPropertyChanged
    {
        IContextualGrid ActiveGrid { get; }

        IContextualGrid DeviceCatalogueGrid { get; }

        IContextualGrid NetworkViewTree { get; }

        IContextualGrid MonitorViewGrid { get; }

        IContextualGrid ErrorLogViewGrid { get; }

        event EventHandler ActiveGridChanged;
    }
}
