namespace MelmeNix.Application.ApplicationViews.Service
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Fdt.Dtm;

    using MelmeNix.Application.ApplicationViews.ServiceInterface;
    using MelmeNix.Application.Services;

    /// <summary>
    /// Provide the capability to bind device type category icon according to device type category.
    /// </summary>
    [Export(typeof(IDeviceTypeCategoryIconProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DeviceTypeCategoryIconProvider : IDeviceTypeCategoryIconProvider
    {
        private const string BlockDeviceIcon = "pack://application:,,,/MelmeNix.Application.Resources;component/Images/Image16/block_device.png";
        private const string CommDeviceIcon = "pack://application:,,,/MelmeNix.Application.Resources;component/Images/Image16/communication_device.png";
        private const string FieldDeviceIcon = "pack://application:,,,/MelmeNix.Application.Resources;component/Images/Image16/field_device.png";
        private const string GatewayDeviceIcon = "pack://application:,,,/MelmeNix.Application.Resources;component/Images/Image16/gateway_device.png";
        private const string ModuleDeviceIcon = "pack://application:,,,/MelmeNix.Application.Resources;component/Images/Image16/module_device.png";

        /// <summary>
        /// <see cref="Dictionary{TKey,TValue}"/> of device type cagetory with its image.
        /// </summary>
        private readonly Dictionary<string, ImageSource> _images;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTypeCategoryIconProvider"/> class.
        /// </summary>
        /// <param name="categoryNameService"> Device type category name provider through <see cref="DtmCategory"/>.</param>
        [ImportingConstructor]
        public DeviceTypeCategoryIconProvider(ICategoryNameService categoryNameService)
        {
            // Keys are the names from the category name service, so lookups must use those same
            // strings. Two categories with the same name would make Add throw at construction.
            _images = new Dictionary<string, ImageSource>();
            _images.Add(categoryNameService.GetCategoryName(DtmCategory.BlockDevice), new BitmapImage(new Uri(BlockDeviceIcon, UriKind.RelativeOrAbsolute)));
            _images.Add(categoryNameService.GetCategoryName(DtmCategory.CommunicationDevice), new BitmapImage(new Uri(CommDeviceIcon, UriKind.RelativeOrAbsolute)));
            _images.Add(categoryNameService.GetCategoryName(DtmCategory.FieldDevice), new BitmapImage(new Uri(FieldDeviceIcon, UriKind.RelativeOrAbsolute)));
            _images.Add(categoryNameService.GetCategoryName(DtmCategory.GatewayDevice), new BitmapImage(new Uri(GatewayDeviceIcon, UriKind.RelativeOrAbsolute)));
            // Gateway segments share the gateway device icon.
            _images.Add(categoryNameService.GetCategoryName(DtmCategory.GatewaySegment), new BitmapImage(new Uri(GatewayDeviceIcon, UriKind.RelativeOrAbsolute)));
            _images.Add(categoryNameService.GetCategoryName(DtmCategory.SystemModule), new BitmapImage(new Uri(ModuleDeviceIcon, UriKind.RelativeOrAbsolute)));
        }

        /// <summary>
        /// Gets the device type category image source .
        /// </summary>
        /// <param name="deviceType">The device type name, its value were defined at <see cref="DtmCategory"/>.</param>
        /// <returns>The device type category image.</returns>
        public ImageSource GetDeviceTypeCategoryImageSource(string deviceType)
        {
            if (_images.ContainsKey(deviceType))
            {
                return _images[deviceType];
            }

            return null;
        }
    }
}
