/*
 * Supplies the application's supported cultures, each mapped to a string value.
 */
using System.Collections.Generic;
using System.Globalization;

namespace MelmeNix.Application.OEMInterfaces
{
    public interface IApplicationCultureProvider
    {
        Dictionary<CultureInfo, string> ApplicationSupportedCultures { get; }
    }
}
