using System.Drawing;
using System.Resources;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.FoundationObjects.Localization
{
	#region LocalizationManagers

	/// <summary>
	/// Manager class for resource retrieval and localization.
	/// </summary>
	public class DefaultResource : LocalizationManager
	{

		#region DefaultResource_Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		protected internal DefaultResource() : base()
		{
			// Always reads from this library's own assembly.
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			_resourceManager = new ResourceManager("Callalor.DDP.FoundationObjects.FoundationObjectsResources",assembly);
		}

		#endregion

		#region DefaultResource_Variables

		/// <summary>
		/// ResourceManager instance required for retrieval.
		/// </summary>
		private readonly ResourceManager _resourceManager;

		#endregion

		#region DefaultResource_TranslationMethods

		/// <summary>
		/// Translates a string method.
		/// </summary>
		/// <param name="token">string to be translated.</param>
		/// <returns>string that was translated.</returns>
		protected override string InternalTranslateString(string token)
		{
			try
			{
				// Strings are not translated; the token itself is returned as the text.
				return token;
			}
			catch(System.Exception e)
			{
				throw new TranslationException(TranslationException.ResourceType.StringResource,null,e);
			}
		}

		/// <summary>
		/// Translates an image.
		/// </summary>
		/// <param name="token">image to be translated.</param>
		/// <returns>Image that was translated.</returns>
		protected override Image InternalTranslateImage(string token)
		{
			try
			{
				if (_resourceManager != null)
				{
					// returns null if not readable from resource
					return _resourceManager.GetObject("Default") as Image;
				}
				return null;
			}
			catch(System.Exception e)
			{
				throw new TranslationException(TranslationException.ResourceType.ImageResource,null,e);
			}
		}

		/// <summary>
		/// Translates an icon.
		/// </summary>
		/// <param name="token">icon to be translated.</param>
		/// <returns>Icon that was translated.</returns>
		protected override Icon InternalTranslateIcon(string token)
		{
			try
			{
				if (_resourceManager != null)
				{
					// returns null if not readable from resource
					return _resourceManager.GetObject("DefaultIcon") as Icon;
				}
				return null;
			}
			catch(System.Exception e)
			{
				throw new TranslationException(TranslationException.ResourceType.IconResource,null,e);
			}
		}

		#endregion
	}

	#endregion
}
