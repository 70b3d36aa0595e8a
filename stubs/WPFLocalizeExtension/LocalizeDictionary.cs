// Stand-in for WPFLocalizeExtension's LocalizeDictionary (WPFLocalizeExtension.Engine): the culture localized values are read in.
using System.Globalization;
using System.Threading;

namespace WPFLocalizeExtension.Engine
{
    /// <summary>
    /// Holds the culture that LocExtension reads resources in; the UI culture of the thread that
    /// first asks, until set.
    /// </summary>
    public sealed class LocalizeDictionary
    {
        private static readonly LocalizeDictionary _instance = new LocalizeDictionary();
        private CultureInfo _culture;

        private LocalizeDictionary()
        {
        }

        public static LocalizeDictionary Instance
        {
            get { return _instance; }
        }

        public CultureInfo Culture
        {
            get { return _culture ?? Thread.CurrentThread.CurrentUICulture; }
            set { _culture = value; }
        }
    }
}
