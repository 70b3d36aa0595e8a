/*
 * Callback that names, by string id, the DTM whose device type changed.
 */
namespace MelmeNix.Application.Services
{
    public delegate void DTMDeviceTypeChangedEventHandler(object sender, string dtmId);
}
