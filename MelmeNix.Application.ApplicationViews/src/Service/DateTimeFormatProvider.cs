/*
 * Formats a DateTime for display as today, yesterday or a full date, using format strings fetched
 * lazily from the localization service. Each internal format property loads its resource on first
 * read and caches it. An empty result is fetched again on the next read, and the setters let a
 * caller replace a format directly. GetFormattedDateTime picks the case and combines a label with
 * the value formatted under the invariant culture.
 */
namespace MelmeNix.Application.ApplicationViews.Service
{
    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;

    using MelmeNix.Application.ApplicationViews.ServiceInterface;
    using MelmeNix.Application.Infrastructure;

    /// <summary>
    /// The DateTimeFormatProvider provides the capability to convert dateTime data.
    /// </summary>
    [Export(typeof(IDateTimeFormatProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DateTimeFormatProvider : IDateTimeFormatProvider
    {
        private readonly ILocalizeService _localizeService;
        private string _fullTimeFormat;
        private string _shortTimeFormat;
        private string _todayTimeFormat;
        private string _yesterdayTimeFormat;

        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeFormatProvider"/> class.
        /// </summary>
        /// <param name="localizeService">The localization service.</param>
        [ImportingConstructor]
        public DateTimeFormatProvider(ILocalizeService localizeService)
        {
            _localizeService = localizeService;
        }

        internal string FullTimeFormat
        {
            get
            {
                // Empty counts as not loaded, so setting an empty string causes the resource to be
                // read again on the next get.
                if (string.IsNullOrEmpty(_fullTimeFormat))
                {
                    _fullTimeFormat = _localizeService.GetLocalizedStringByFullKey("MelmeNix.Application.Resources:Ui.ApplicationResource:TimeFormat_Converter_FullTime");
                }

                return _fullTimeFormat;
            }

            set
            {
                _fullTimeFormat = value;
            }
        }

        internal string ShortTimeFormat
        {
            get
            {
                if (string.IsNullOrEmpty(_shortTimeFormat))
                {
                    _shortTimeFormat = _localizeService.GetLocalizedStringByFullKey("MelmeNix.Application.Resources:Ui.ApplicationResource:TimeFormat_Converter_ShortTime");
                }

                return _shortTimeFormat;
            }

            set
            {
                _shortTimeFormat = value;
            }
        }

        /// <summary>
        /// Used as prefix text ahead of the short-time value rather than as a date pattern.
        /// </summary>
        internal string TodayTimeFormat
        {
            get
            {
                if (string.IsNullOrEmpty(_todayTimeFormat))
                {
                    _todayTimeFormat = _localizeService.GetLocalizedStringByFullKey("MelmeNix.Application.Resources:Ui.ApplicationResource:BackstageTab_Info_TimeToday");
                }

                return _todayTimeFormat;
            }

            set
            {
                _todayTimeFormat = value;
            }
        }

        internal string YesterdayTimeFormat
        {
            get
            {
                if (string.IsNullOrEmpty(_yesterdayTimeFormat))
                {
                    _yesterdayTimeFormat = _localizeService.GetLocalizedStringByFullKey("MelmeNix.Application.Resources:Ui.ApplicationResource:BackstageTab_Info_TimeYesterday");
                }

                return _yesterdayTimeFormat;
            }

            set
            {
                _yesterdayTimeFormat = value;
            }
        }

        public string GetFormattedDateTime(DateTime value)
        {
            // Compares calendar dates against local now, so any time on today's date, earlier or
            // later, takes the today label.
            if (DateTime.Now.Date == value.Date)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} {1}", TodayTimeFormat, value.ToString(ShortTimeFormat, CultureInfo.InvariantCulture));
            }

            // Elapsed time, not calendar days: with now at 10:00, a value from the previous day at
            // 09:00 gives 1.04 and takes the yesterday label, while one at 11:00 gives 0.96 and
            // falls through to the full format.
            var differenceDays = (DateTime.Now - value).TotalDays;
            if (differenceDays >= 1 && differenceDays < 2)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} {1}", YesterdayTimeFormat, value.ToString(ShortTimeFormat, CultureInfo.InvariantCulture));
            }

            // Dates after today give a negative difference and also end here.
            return string.Format(CultureInfo.InvariantCulture, "{0}", value.ToString(FullTimeFormat, CultureInfo.InvariantCulture));
        }
    }
}
