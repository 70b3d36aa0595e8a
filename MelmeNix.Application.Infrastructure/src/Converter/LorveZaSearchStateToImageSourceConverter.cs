/*
 * Chooses the 16-pixel icon for a search result's LorveZaState and builds a new BitmapImage from a
 * pack URI on every call. InLorveZaButNotFoundLocally gets the download icon, and every other
 * state gets the update icon.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using MelmeNix.Application.Services;


namespace MelmeNix.Application.Infrastructure.Converter
{
    public class LorveZaSearchStateToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Pack URIs into the MelmeNix.Application.Resources assembly, which
        /// UriKind.RelativeOrAbsolute accepts as absolute.
        /// </summary>
        private const string DownloadDtmIcon = @"pack://application:,,,/MelmeNix.Application.Resources;component/Images/Image16/download_dtm.png";
        private const string UpdateDtmIcon = @"pack://application:,,,/MelmeNix.Application.Resources;component/Images/Image16/Update DTM.png";

        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // On null the converter returns the LorveZaState.Unknown value itself, not an image.
            if (value == null)
                return LorveZaState.Unknown;

            // A direct cast, so a non-null value that is not a LorveZaState throws
            // InvalidCastException.
            var searchState = (LorveZaState)value;

            if (searchState == LorveZaState.InLorveZaButNotFoundLocally)
                return new BitmapImage(new Uri(DownloadDtmIcon, UriKind.RelativeOrAbsolute));

            // Every other state falls through to here, Unknown included.
            return new BitmapImage(new Uri(UpdateDtmIcon, UriKind.RelativeOrAbsolute));

        }

        /// <summary>
        /// The converter works one way only, so a TwoWay binding that pushes a value back gets this
        /// exception.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
