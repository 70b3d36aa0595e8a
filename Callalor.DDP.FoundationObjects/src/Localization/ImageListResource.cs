/*
 * LocalizationManager subclass with no added members, constructible only within this assembly or
 * by subclasses.
 */
using System.Resources;

namespace Callalor.DDP.FoundationObjects.Localization
{
    public class ImageListResource : LocalizationManager
    {
        #region "Constructors"
        protected internal ImageListResource () { }
        #endregion
    }
}
