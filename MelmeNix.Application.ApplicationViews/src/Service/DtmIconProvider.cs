/*
 * Turns a DTM's icon into a WPF ImageSource at the requested size. When there is no icon, or the
 * conversion throws a COMException, it falls back to an image for the DTM's category. For that
 * fallback, the category name service turns the category into a name, and the device type category
 * icon provider returns the image registered under that name.
 */
#region Using Directives

using MelmeNix.Application.ApplicationViews.ServiceInterface;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Extension;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Services;

using Fdt.Dtm;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MelmeNix.Application.Model;

#endregion

namespace MelmeNix.Application.ApplicationViews.Service
{
    [Export(typeof(IDtmIconProvider))]
    public class DtmIconProvider : IDtmIconProvider
    {
        private readonly IDeviceTypeCategoryIconProvider _deviceTypeCategoryIconProvider;
        private readonly ICategoryNameService _categoryNameService;

        [ImportingConstructor]
        public DtmIconProvider(ICategoryNameService categoryNameService, IDeviceTypeCategoryIconProvider deviceTypeCategoryIconProvider)
        {
            _categoryNameService = categoryNameService;
            _deviceTypeCategoryIconProvider = deviceTypeCategoryIconProvider;
        }

        /// <summary>
        /// preferSize is cast to int and used for both width and height, so the bitmap is always
        /// square. Only COMException is caught here; any other conversion error leaves this method.
        /// </summary>
        public ImageSource GetDtmIconFromResource(Icon icon, DtmCategory dtmCategory, DtmIconSizes preferSize)
        {
            if (icon == null)
            {
                return GetDtmIconFromResource(dtmCategory);
            }

            try
            {
                return IconExtension.CreateBitmapFromIcon(icon, BitmapSizeOptions.FromWidthAndHeight((int)preferSize, (int)preferSize));
            }

            catch (COMException)
            {
                return GetDtmIconFromResource(dtmCategory);
            }
        }

        private ImageSource GetDtmIconFromResource(DtmCategory dtmCategory)
        {
            // Checks the category for null before the name lookup and the icon provider call.
            Throws.IfNull(dtmCategory, nameof(dtmCategory));

            return _deviceTypeCategoryIconProvider.GetDeviceTypeCategoryImageSource(_categoryNameService.GetCategoryName(dtmCategory));
        }
    }
}
