using System.Collections.Generic;
using System.Globalization;
using MelmeNix.Application.OEMInterfaces;

namespace SensorStudio2.OEMResources
{
    /// <summary>
    /// The languages Sensor Studio 2 offers, each with the name shown in the language selection.
    /// </summary>
    public class ApplicationCultureProvider : IApplicationCultureProvider
    {
        public Dictionary<CultureInfo, string> ApplicationSupportedCultures
        {
            get
            {
                return new Dictionary<CultureInfo, string>
                {
                    { CultureInfo.GetCultureInfo("en-US"), "English" },
                    { CultureInfo.GetCultureInfo("de-DE"), "Deutsch" }
                };
            }
        }
    }
}
