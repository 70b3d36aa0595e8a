using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.Resources;

namespace MelmeNix.Application.PDFReport
{
    /// <summary>
    /// The texts of the PDF report, read from the application's shared resource location.
    /// </summary>
    internal class TokenBundle
    {
        private static StandardResourceManager _resourceManager = null;

        public static StandardResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    _resourceManager = new StandardResourceManager(ResourceBundle.ApplicationResourceLocation);
                }

                return _resourceManager;
            }
        }
    }
}
