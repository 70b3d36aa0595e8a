/*
 * Turns an .ico resource into a frozen WPF ImageSource of a requested square size, either from
 * XAML through ProvideValue or from code through the static helpers. ProvideValue builds a Uri
 * from Source and a Size-by-Size dimension. LoadIconFromResource then opens the resource stream as
 * a System.Drawing icon of that size and hands it to CreateBitmapFromIcon, which turns the icon
 * handle into a bitmap source.
 */
using System;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows;
using MelmeNix.Application.Infrastructure.Utility;
using System.Drawing;

namespace MelmeNix.Application.Infrastructure.Extension
{
    /// <summary>
    /// A XAML Markup Extension which produces an Icon when given the path to one.
    /// </summary>
    /// <example>
    /// <Image Source="{oem:Icon Source=/YourAssembly;component/relative/path/to/your/icon.ico,Size=20}"/>
    /// </example>
    public class IconExtension : MarkupExtension
    {
        #region Constructor

        public IconExtension() { }

        #endregion // Constructor

        #region Properties

        public string Source { get; set; }
        public int Size { get; set; }

        #endregion // Properties

        public static ImageSource LoadIconFromResource(Uri resUri, System.Drawing.Size size, BitmapSizeOptions options = null)
        {
            // The conversion happens inside the using block, while the icon and its handle are
            // still alive; the icon is disposed once the converted source has been returned.
            using (Icon icon = new Icon(System.Windows.Application.GetResourceStream(resUri).Stream, size))
            {
                return CreateBitmapFromIcon(icon, options);
            }
        }

        public static ImageSource CreateBitmapFromIcon(Icon icon, BitmapSizeOptions options = null)
        {
            Throws.IfNull(icon, "icon");

            var source = Imaging.CreateBitmapSourceFromHIcon(
                        icon.Handle,
                        Int32Rect.Empty,
                        options ?? BitmapSizeOptions.FromEmptyOptions());
            // A frozen source is read-only and can be used from threads other than the one that
            // created it.
            source.Freeze();
            return source;
        }

        #region MarkupExtension implementation

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Size is used for both width and height, so Size=20 asks for a 20x20 icon;
            // RelativeOrAbsolute accepts both pack-relative and absolute resource paths.
            return LoadIconFromResource(new Uri(Source, UriKind.RelativeOrAbsolute), new System.Drawing.Size(Size, Size));
        }
        #endregion

        #region Constructors

        public IconExtension(string source, int size)
        {
            this.Source = source;
            this.Size = size;
        }

        #endregion // Constructors
    }
}
