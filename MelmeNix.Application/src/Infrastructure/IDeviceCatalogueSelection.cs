/*
 * Tracks the selected catalogue device, a separate selection made in a dialog, and whether the
 * catalogue is empty, each with its own change event.
 */
using System;

namespace MelmeNix.Application.Infrastructure
{
    public interface IDeviceCatalogueSelection
    {
        bool IsDeviceCatalogueEmpty { get; set; }

        IDeviceCatalogue SelectedDevice { get; set; }

        MelmeNix.Runtime.ITypeInfoProvider SelectedDeviceInDialog { get; set; }

        event EventHandler IsDeviceCatalogueEmptyChanged;

        event EventHandler SelectedDeviceChanged;

        event EventHandler SelectedDeviceChangedInDialog;
    }
}
