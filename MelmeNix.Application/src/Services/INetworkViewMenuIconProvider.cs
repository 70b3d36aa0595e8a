using MelmeNix.Application.Model;
using System.Windows.Media;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// The interface to get caption icon for MenuBuilderItem in Network view.
    /// </summary>
    public interface INetworkViewMenuIconProvider
    {
        /// <summary>
        /// Get ImageSource for the provided resourceKey. It will return the default icon source when 
        /// failed to find the icon for the provided resourceKey
        /// </summary>
        /// <param name="menuBuilderItem">
        /// The MenuBuilderItem that the icon byte[] belonged to
        /// </param>
        /// <param name="captionIconResourceKey">
        /// </param>
        /// <returns>
        /// </returns>
        ImageSource GetCaptionIconImageSource(MenuBuilderItem menuBuilderItem, string captionIconResourceKey);
    }
}
