/*
 * Maps a MessageBoxIcon value to a WPF ImageSource by fetching a localized image through the
 * imported LocalizeService and converting it with ToWpfBitmap. Several icon values share one
 * image, and values that are not handled yield null. LocalizeService is filled by the MEF import,
 * so GetMessageBoxImageSource works only on a composed instance.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;

using MelmeNix.Application.Infrastructure.Extension;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Concrete implementation for <see cref="T:IMessageBoxIconProvider" />
    /// </summary>
    [Export(typeof(IMessageBoxIconProvider))]
    public class MessageBoxIconProvider : IMessageBoxIconProvider
    {
        #region Constants

        /// <summary>
        /// These are full resource keys passed unchanged to GetLocalizedImageByFullKey, one per
        /// distinct image the switch can return.
        /// </summary>
        private const string ErrorIconResourceKey = "MelmeNix.Application.Resources:Properties.Resources:Error32";
        private const string WarningIconResourceKey = "MelmeNix.Application.Resources:Properties.Resources:Warning32";
        private const string InformationIconResourceKey = "MelmeNix.Application.Resources:Properties.Resources:information32";
        private const string QuestionIconResourceKey = "MelmeNix.Application.Resources:Properties.Resources:Question32";

        #endregion

        #region Interface Implementation

        /// <summary>
        /// Gets the image source corresponding to the windows message box image
        /// </summary>
        /// <param name="messageBoxIcon">Indicates the message box image</param>
        /// <returns>Image source corresponding to the message box image</returns>
        public ImageSource GetMessageBoxImageSource(MessageBoxIcon messageBoxIcon)
        {
            // Each case group loads and converts the image again on every call; nothing is cached
            // here.
            switch (messageBoxIcon)
            {
                case MessageBoxIcon.Hand:
                case MessageBoxIcon.Error:
                case MessageBoxIcon.Stop:
                    return this.LocalizeService.GetLocalizedImageByFullKey(ErrorIconResourceKey).ToWpfBitmap();
                case MessageBoxIcon.Exclamation:
                case MessageBoxIcon.Warning:
                    return this.LocalizeService.GetLocalizedImageByFullKey(WarningIconResourceKey).ToWpfBitmap();
                case MessageBoxIcon.Information:
                    return this.LocalizeService.GetLocalizedImageByFullKey(InformationIconResourceKey).ToWpfBitmap();
                case MessageBoxIcon.Question:
                    return this.LocalizeService.GetLocalizedImageByFullKey(QuestionIconResourceKey).ToWpfBitmap();
            }

            // Reached for any value outside the listed cases, so callers must handle a null image.
            return null;
        }
        #endregion

        #region Imports

        /// <summary>
        /// LocalizeService for accessing image resources
        /// </summary>
        [Import]
        public ILocalizeService LocalizeService { get; set; }
        #endregion
    }
}
