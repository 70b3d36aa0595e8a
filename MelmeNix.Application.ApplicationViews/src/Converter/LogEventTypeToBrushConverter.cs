using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Data;
using MelmeNix.Application.Infrastructure.Service;

namespace MelmeNix.Application.ApplicationViews.Converter
{
    /// <summary>
    /// Chooses a foreground brush for each log line from the suffix of its event type name.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public class LogEventTypeToBrushConverter : IValueConverter
    {
        /// <summary>
        /// Converts a log event type into a brush used for the foreground color.
        /// Lines with a log event type Internal or NONE are presented in another color as all other.
        /// </summary>
        /// <param name="value">The log event type.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// The brush.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null type is shown in the info color, the same as any unrecognised type.
            if (value == null)
            {
                return OEMResourcesManager.Current.GetBrush("MonitorViewInfoMessageForgroundBrush");
            }

            // Matching is done on the end of the string form, so qualified names such as
            // "Category.Warning" still match. Intern and none are checked first, so a name ending
            // in either always gets the internal color.
            var logEventType = value.ToString();
            var endsWithIntern = logEventType.EndsWith("intern", StringComparison.OrdinalIgnoreCase);
            var endsWithNone = logEventType.EndsWith("none", StringComparison.OrdinalIgnoreCase);

            if (endsWithIntern || endsWithNone)
            {
                return OEMResourcesManager.Current.GetBrush("MonitorViewInternMessageForgroundBrush");
            }

            if (logEventType.EndsWith("info", StringComparison.OrdinalIgnoreCase))
            {
                return OEMResourcesManager.Current.GetBrush("MonitorViewInfoMessageForgroundBrush");
            }

            if (logEventType.EndsWith("warning", StringComparison.OrdinalIgnoreCase))
            {
                return OEMResourcesManager.Current.GetBrush("MonitorViewWarningMessageForgroundBrush");
            }

            var endsWithError = logEventType.EndsWith("error", StringComparison.OrdinalIgnoreCase);
            var endsWithException = logEventType.EndsWith("exception", StringComparison.OrdinalIgnoreCase);

            // Names ending in "error" or "exception" share the error color.
            if (endsWithError || endsWithException)
            {
                return OEMResourcesManager.Current.GetBrush("MonitorViewErrorMessageForgroundBrush");
            }

            // Any other suffix falls back to the info color rather than failing.
            return OEMResourcesManager.Current.GetBrush("MonitorViewInfoMessageForgroundBrush");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
