namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// The OEM resources and the OEM settings read from them, served by one object.
    /// </summary>
    public interface IOemResourcesManager : IOEMResources, IOEMSettings
    {
    }
}
