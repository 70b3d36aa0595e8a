// Stand-in for the DevExpress WPF core library (DevExpress.Xpf.Core.Native): images from embedded resources.
using System.IO;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DevExpress.Xpf.Core.Native
{
    public static class ImageHelper
    {
        /// <summary>
        /// Decodes the image stored under the manifest resource name in the assembly; null when
        /// the assembly holds no such resource.
        /// </summary>
        public static ImageSource CreateImageFromEmbeddedResource(Assembly assembly, string resourceName)
        {
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return null;
                }
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}
