/*
 * Maps a device type string to the WPF ImageSource shown as its category icon.
 */
namespace MelmeNix.Application.ApplicationViews.ServiceInterface
{
    using System.Windows.Controls;
    using System.Windows.Media;

    public interface IDeviceTypeCategoryIconProvider
    {
        ImageSource GetDeviceTypeCategoryImageSource(string deviceType);
    }
}
