using System.Drawing;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.CoreServices
{
    /// <summary>
    /// This interface gives access to graphics and strings that control the branding of the application.
    /// </summary>
    public interface IBrandingManagerService
    {
        /// <summary>
        /// Returns the branding text stored under the token; the PredefinedKeys constants are the
        /// tokens the application itself uses.
        /// </summary>
        string GetString(string token);

        /// <summary>
        /// Returns the branding image stored under the token.
        /// </summary>
        Bitmap GetBitmap(string token);

        /// <summary>
        /// Returns the branding icon stored under the token.
        /// </summary>
        Icon GetIcon(string token);

        /// <summary>
        /// Lets callers tell whether the built-in branding is in effect rather than a customised
        /// one.
        /// </summary>
        bool UsesDefaultBranding { get; }

    }//interface IBrandingManagerService
    
    /// <summary>
    /// Class that implements the Branding Manager Service
    /// </summary>
    public class BrandingManagerService
    {
        /// <summary>
        /// GUID of the Service
        /// </summary>
        public const string GUID = "{77DCA585-42A4-43be-937D-2659B66C7F11}";
        /// <summary>
        /// Names of the header elements from branding.xml file, that contain informations about branding image, text etc.
        /// </summary>
        public class PredefinedKeys {
            /// <summary>
            /// Each value is a header element name from the branding file, so renaming a value
            /// breaks the lookup.
            /// </summary>
            public const string AboutBoxLegalStatement = "AboutBoxLegalStatement";
            public const string AboutBoxMainImage = "AboutBoxMainImage";
            public const string FrameWindowApplicationIcon = "FrameWindowApplicationIcon";
            public const string FrameWindowApplicationName = "FrameWindowApplicationName";
            /// <summary>
            /// The constant name differs from its value; the value is what must match the branding
            /// file.
            /// </summary>
            public const string ExceptionImage = "ExceptionDialogImage";
            public const string ProductName = "ProductName";
            public const string FrameWindowFirstPartOfTitle = "FrameWindowFirstPartOfTitle";
            public const string FrameWindowMessageBoxTitle = "FrameWindowMessageBoxTitle";
            public const string FrameWindowSplashImage = "FrameWindowSplashImage";           
        }
    }
}//namespace Callalor.DDP.CoreServices
