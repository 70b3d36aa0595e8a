using System.Linq;
using Fdt.Dtm;
using MelmeNix.Application.Model;
using System.Windows.Media;


namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Turns a System.Drawing icon into a WPF ImageSource. DtmCategory and DtmIconSizes come from
    /// the FDT DTM types.
    /// </summary>
    public interface IDtmIconProvider
    {
        /// <summary>
        /// Gets DTM icon from resource.
        /// </summary>
        /// <param name="icon">The icon setting in DtmRegistryInfo.xml.</param>
        /// <param name="dtmCategory">The category of DTM.</param>
        /// <param name="preferSize">Icon size.</param>
        /// <returns>The DTM icon.</returns>
        ImageSource GetDtmIconFromResource(
            System.Drawing.Icon icon,
            DtmCategory dtmCategory,
            DtmIconSizes preferSize);
    }
}
