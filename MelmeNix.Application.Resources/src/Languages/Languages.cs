namespace MelmeNix.Resources.Resources
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    ///   The languages the application offers: one string property a culture, named by the
    ///   culture with '_' for '-' (e.g. de_DE), whose value is the name shown for it.
    /// </summary>
    public class Languages
    {
        private static ResourceManager resourceMan;

        internal Languages()
        {
        }

        public static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("MelmeNix.Resources.Resources.Languages", typeof(Languages).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }

        public static string en
        {
            get { return ResourceManager.GetString("en", Culture); }
        }

        public static string de
        {
            get { return ResourceManager.GetString("de", Culture); }
        }
    }
}
