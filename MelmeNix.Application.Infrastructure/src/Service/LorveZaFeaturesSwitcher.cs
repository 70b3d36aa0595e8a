/*
 * Holds a process-wide on/off flag for the LorveZa features, true by default, and exposes it as a
 * WPF Visibility so controls can be shown or collapsed from it.
 */
using System.Windows;

namespace MelmeNix.Application.Infrastructure.Service
{
    /// <summary>
    /// VS2010 - XAML Designer bug: http://connect.microsoft.com/VisualStudio/feedback/details/654741/xaml-designer-incompatible-with-static-properties-of-which-the-type-has-an-explicit-cctor
    /// Workaround: Use LorveZaFeaturesSwitcher in ResourceDictionary.
    /// </summary>
    public static class LorveZaFeaturesSwitcher
    {
        private static bool _isLorveZaFeaturesEnabled = true;

        public static bool IsLorveZaFeaturesEnabled
        {
            get { return _isLorveZaFeaturesEnabled; }
            set { _isLorveZaFeaturesEnabled = value; }
        }

        /// <summary>
        /// Computed from the flag on each read. Nothing here raises a change notification, so a
        /// binding does not refresh by itself when the flag is set later.
        /// </summary>
        public static Visibility LorveZaControlsVisibility
        {
            get
            {
                if (IsLorveZaFeaturesEnabled)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
    }
}
