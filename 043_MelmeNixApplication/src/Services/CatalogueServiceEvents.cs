namespace MelmeNix.Application.Services
{
    using MelmeNix.Runtime;

    /// <summary>
    /// Raised after a catalogue update, with a message describing the result.
    /// </summary>
    public delegate void CatalogueUpdatedEventHandler(object sender, string resultMessage);

    public delegate void CloseEventHandler(object sender);

    public delegate void CreateEventHandler(object sender);

    /// <summary>
    /// Raised before a catalogue update, with the device types that were found.
    /// </summary>
    public delegate void CatalogueBeforeUpdatedEventHandler(object sender, FoundDtmDeviceTypesEventArgs args);

    public delegate void CatalogueChangedEventHandler(object sender);

    /// <summary>
    /// Raised for each driver found, and again once a found driver has been loaded.
    /// </summary>
    public delegate void CatalogueFoundDtmEventHandler(object sender, FoundDtmEventArgs args);
    
    public delegate void CatalogueFoundDtmLoadedEventHandler(object sender, FoundDtmLoadedEventArgs args);
}
