using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Infrastructure.Converter
{
    /// <summary>
    /// Maps each LorveZaState to a 16-pixel status icon. A new BitmapImage is created on every
    /// call.
    /// </summary>
    public class LorveZaStateToImageSourceConverter : IValueConverter
    {
        private const string StatusOkIcon = @"pack://application:,,,/MelmeNix.Application.Resources;component/Images/Image16/Status OK.png";
        private const string UploadDtmIcon = @"pack://application:,,,/MelmeNix.Application.Resources;component/Images/Image16/Upload DTM.png";
        private const string DownloadDtmIcon = @"pack://application:,,,/MelmeNix.Application.Resources;component/Images/Image16/download_dtm.png";
        private const string UpdateDtmIcon = @"pack://application:,,,/MelmeNix.Application.Resources;component/Images/Image16/Update DTM.png";
        private const string UnknownDtmIcon = @"pack://application:,,,/MelmeNix.Application.Resources;component/Images/Image16/Unknown.png";


        #region Implementation of IValueConverter
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value returns the enum value Unknown rather than an image, so the binding
            // target gets a non-image value.
            if (value == null)
                return LorveZaState.Unknown;

            // A direct cast, so a non-null value that is not a LorveZaState throws
            // InvalidCastException.
            var state = (LorveZaState)value;
            
            switch (state)
            {
                case LorveZaState.UpToDate:
                    return new BitmapImage(new Uri(StatusOkIcon, UriKind.RelativeOrAbsolute));
                // Local-newer and not-registered share the upload icon, because both mean the
                // local DTM can be pushed to the store.
                case LorveZaState.LocalVersionMoreRecent:
                    return new BitmapImage(new Uri(UploadDtmIcon, UriKind.RelativeOrAbsolute));
                case LorveZaState.NeedToUpdate:
                    return new BitmapImage(new Uri(UpdateDtmIcon, UriKind.RelativeOrAbsolute));
                case LorveZaState.NotRegistered:
                    return new BitmapImage(new Uri(UploadDtmIcon, UriKind.RelativeOrAbsolute));
                case LorveZaState.InLorveZaButNotFoundLocally:
                    return new BitmapImage(new Uri(DownloadDtmIcon, UriKind.RelativeOrAbsolute));
                // Unknown and any state added later fall through to the unknown icon.
                default:
                    return new BitmapImage(new Uri(UnknownDtmIcon, UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// Converts data from target to source bindings. 
        /// </summary>
        /// 
        /// <returns>
        /// A converted value. If null is returned, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
