/*
 * Looks up a context-menu icon by resource key through the imported localization service and
 * returns it as a WPF ImageSource, or null when no key is given.
 */
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Media;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Extension;
using MelmeNix.Application.Model;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    ///     提供获取 Network View 右键菜单的图标
    /// </summary>
    [Export(typeof (INetworkViewMenuIconProvider))]
    public class NetworkViewMenuIconProvider : INetworkViewMenuIconProvider
    {
        #region INetworkViewMenuIconProvider Members

        /// <summary>
        /// Set by MEF property import, so it is available only after composition, not during
        /// construction.
        /// </summary>
        [Import]
        public ILocalizeService LocalizeService { get; set; }

        /// <summary>
        ///     通过 资源 Key 获取右键菜单的图标。（图标需要保存于资源中）
        /// </summary>
        /// <param name="menuBuilderItem"> MenuModel 元素 </param>
        /// <param name="captionIconResourceKey"> 右键菜单图标的资源 Key </param>
        /// <returns></returns>
        public ImageSource GetCaptionIconImageSource(MenuBuilderItem menuBuilderItem, string captionIconResourceKey)
        {
            // A null or empty key returns no icon without touching the item or the service.
            if (string.IsNullOrEmpty(captionIconResourceKey))
            {
                return null;
            }

            string key;
            // When a command is present, CanExecute(null) and Enabled are evaluated, and both
            // outcomes of the conditional select captionIconResourceKey.
            if (null == menuBuilderItem.Command)
            {
                key = captionIconResourceKey;
            }
            else
            {
                key = (menuBuilderItem.Command.CanExecute(null) && menuBuilderItem.Enabled)
                          ? captionIconResourceKey
                          : captionIconResourceKey;
            }

            // The localized object is cast to a System.Drawing.Image and returned through the
            // ToWpfBitmap extension.
            var image = (Image) LocalizeService.GetLocalizedImageByKey(ResourceCategory.Image, key);
            return image.ToWpfBitmap();
        }

        #endregion
    }
}
