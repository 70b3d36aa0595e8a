using System.Xml;
using System.Drawing;
using Callalor.DDP.FoundationObjects.Localization;

namespace Callalor.DDP.DesktopObjects.Resources
{
    /// <summary>
	/// Represents the Default resource description.
	/// </summary>
	public class DefaultResourceDescription : ResourceDescription
    {
        private DefaultResource languageSupportComponent;

        protected internal DefaultResourceDescription() { }

        protected internal DefaultResourceDescription(DesktopObject parent) : base(parent) { }

        protected internal override void PreCreate()
        {
            base.PreCreate();
            // The localization manager exists only from creation on; before that, all translations
            // return their empty results.
            languageSupportComponent = (DefaultResource)GlobalResourceManager.GetInstance().CreateLocalizationManager(LocalizationManagerTypes.Default);
        }

        protected internal override void PostDestroy()
        {
            base.PostDestroy();
            // Assumes PreCreate ran; if the component was never set, this call throws
            // NullReferenceException.
            languageSupportComponent.RemoveGlobalManager();
        }

		/// <summary>
		/// Translates a string resource through the resource manager.
		/// </summary>
		/// <param name="token">Token name.</param>
		/// <returns>Translated string.</returns>
		protected override string InternalTranslateString(string token)
        {
            // Before creation, an unknown string yields an empty string rather than null.
            if (languageSupportComponent == null)
            {
                return string.Empty;
            }
            return languageSupportComponent.TranslateString(token);
        }

		/// <summary>
		/// Translates an image resource through the resource manager.
		/// </summary>
		/// <param name="token">Token name</param>
		/// <returns>Translated image.</returns>
		protected override System.Drawing.Image InternalTranslateImage(string token)
        {
            // Before creation, returns null; callers must handle a missing image.
            if (languageSupportComponent == null)
            {
                return null;
            }
            return languageSupportComponent.TranslateImage(token);
        }

		/// <summary>
		/// Translates an icon resource through the resource manager.
		/// </summary>
		/// <param name="token">Token Name</param>
		/// <returns>Translated Icon.</returns>
		protected override System.Drawing.Icon InternalTranslateIcon(string token)
        {
            // Before creation, returns null, the same as for images.
            if (languageSupportComponent == null)
            {
                return null;
            }
            return languageSupportComponent.TranslateIcon(token);
        }

		/// <summary>
		/// Serialization
		/// </summary>
		/// <param name="xmlWriter">XML writer to write along</param>
		protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            // always serialize base type first as this sets up the basic Desktop Objects
            base.WriteProperties(xmlWriter);

            base.WriteChildListProperties(xmlWriter);

        }
		
		/// <summary>
		/// Retrieves the xml element.
		/// </summary>
		/// <returns>String containing XML element.</returns>
		protected internal override string GetXmlElement()
        {
            return "DefaultResourceDescription";
        }

		/// <summary>
		/// Called when the desktop object has to copy its properties to another desktop object.
		/// </summary>
		/// <param name="destination">The desktop object which holds the properties to be copied.</param>
		protected internal override void CopyTo(DesktopObject destination)
        {
            // The component is not shared: the destination keeps its own or gets one in PreCreate,
            // so destroying either object removes only its own global manager.
            base.CopyTo(destination);
        }
	}
}
