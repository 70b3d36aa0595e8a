using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Text;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.FoundationObjects.Localization
{
	#region LocalizationManager_Base_Class

	/// <summary>
	/// LocalizationManager abstract base class
	/// </summary>
	public abstract class LocalizationManager
	{
		#region LocalizationManager_Variables

		/// <summary>
		/// Current culture
		/// </summary>
		protected CultureInfo currentUICulture;

		/// <summary>
		/// global resource manager
		/// </summary>
		protected GlobalResourceManager theGlobalResourceManager;

		#endregion

		#region LocalizationManager_Constructors

		/// <summary>
		/// Constructor
		/// Will instantiate a new LocalizationManager Object with the default culture.
		/// </summary>
		protected internal LocalizationManager()
		{
		}

		#endregion

		#region LocalizationManager_Properties

		/// <summary>
		/// Gets or sets the global resource manager.
		/// </summary>
		public GlobalResourceManager Manager
		{
			// Reassigning the manager always detaches the handler from the previous instance
			// first, so a replaced manager no longer raises culture changes here.
			get { return theGlobalResourceManager; }
			set
			{
				// remove the existing object
				// be sure that the event will be removed from the old instance
				if (theGlobalResourceManager != null)
				{
					theGlobalResourceManager.UICultureChanged -= CultureChangedEventHandler;
					theGlobalResourceManager = null;
				}

				// Assigning null only detaches; currentUICulture keeps its last value.
				if (value != null)
				{
					theGlobalResourceManager = value;
					// Picks up the culture right away, so nothing is out of date before the first
					// change event arrives.
					currentUICulture = theGlobalResourceManager.CurrentUICulture;
					// listen for culture changes of the global resource manager
					theGlobalResourceManager.UICultureChanged += CultureChangedEventHandler;
				}
			}
		}

		/// <summary>
		/// Derived managers override this to report their kind; the base reports None.
		/// </summary>
		public virtual LocalizationManagerTypes type
		{
			get { return LocalizationManagerTypes.Default; }
		}

		#endregion
			
		#region LocalizationManager_EventHandlerAccessorMethods

		/// <summary>
		/// CultureChanged event
		/// </summary>
		private UICultureChangedHandler eventUICultureChanged;

		/// <summary>
		/// OnUICultureChanged event handler.
		/// To be invoked, when the culture of the manager has changed.
		/// </summary>
		public event UICultureChangedHandler UICultureChanged
		{
			// Synchronized locks on this instance, so adding and removing handlers from several
			// threads does not lose subscriptions.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {this.eventUICultureChanged += value;}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {this.eventUICultureChanged -= value;}
		}

		#endregion


		#region LocalizationManager_Methods

		/// <summary>
		/// Creates a <see cref="LocalizationString"/> object which is used to retrieve a specific resource string.
		/// </summary>
		/// <param name="token">The resource key of the string item.</param>
		/// <returns>A <see cref="LocalizationString"/> object.</returns>
		public LocalizationString CreateLocalizationString(string token)
		{
			// Any failure while building the wrapper is rethrown as
			// CreateLocalisableResourceException tagged as a string resource, with the cause as
			// inner exception.
			try
			{
				LocalizationString locstr = new LocalizationString();
					locstr.Manager = this;
					locstr.Token = token;
				return locstr;
			}
			catch(System.Exception e)
			{
				throw new CreateLocalisableResourceException(CreateLocalisableResourceException.ResourceType.StringResource,e);
			}
		}

		/// <summary>
		/// Creates the <see cref="LocalizationImage"/> object which is used to retrieve a specific image resource.
		/// </summary>
		/// <param name="token">The resource key of the image item.</param>
		/// <returns>A <see cref="LocalizationImage"/> object.</returns>
		public LocalizationImage CreateLocalizationImage(string token)
		{
			try
			{
				LocalizationImage locimg = new LocalizationImage();
					locimg.Manager = this;
					locimg.Token = token;
				return locimg;
			}
			catch(System.Exception e)
			{
				throw new CreateLocalisableResourceException(CreateLocalisableResourceException.ResourceType.ImageResource,e);
			}
		}

		/// <summary>
		/// Creates a LocalizationIcon object.
		/// </summary>
		/// <param name="token">The resource key of the icon item.</param>
		/// <returns>A LocalizationIcon object.</returns>
		public LocalizationIcon CreateLocalizationIcon(string token)
		{
			try
			{
				LocalizationIcon locicon = new LocalizationIcon();
					locicon.Manager = this;
					locicon.Token = token;
				return locicon;
			}
			catch(System.Exception e)
			{
				throw new CreateLocalisableResourceException(CreateLocalisableResourceException.ResourceType.IconResource,e);
			}
		}

		/// <summary>
		/// Removes the global manager from the list of available managers.
		/// </summary>
		public void RemoveGlobalManager()
		{
			// Goes through the property setter, so the culture-change handler is detached as well.
			Manager = null;
		}

		#endregion

		
		#region LocalizationManager_TranslationMethods

		/// <summary>
		/// Base class function for translating a resource string. Always overwrite
		/// this method to implement a useful translation mechanism. The base function
		/// always returns an empty string.
		/// </summary>
		/// <param name="token">
		/// Resource identifier of the string to be translated.
		/// </param>
		/// <returns>Translated string</returns>
		protected virtual string InternalTranslateString(string token)
		{
			// default function is just an empty implementation
			return string.Empty;
		}

		/// <summary>
		/// Translates a resource identifier to its corresponding string.
		/// This method depends on the Manager property being initialized. 
		/// </summary>
		/// <param name="token">Resource identifier of the string to be translated.</param>
		/// <returns>Translated string</returns>
		public string TranslateString(string token)
		{
			// No check on Manager happens here; what a missing manager does depends on the
			// override.
			return InternalTranslateString(token);
		}

		/// <summary>
		/// Base class function for translating a resource image. Always overwrite
		/// this method to implement a useful translation mechanism. The base function
		/// always returns null.
		/// </summary>
		/// <param name="token">
		/// Resource identifier of the image to be translated.
		/// </param>
		/// <returns>Translated image</returns>
		protected virtual Image InternalTranslateImage(string token)
		{
			// default function is just an empty implementation
			return null;
		}

		/// <summary>
		/// Translates a resource identifier to its corresponding image.
		/// This method depends on the Manager property being initialized. 
		/// </summary>
		/// <param name="token">Resource identifier of the image to be translated.</param>
		/// <returns>Translated image</returns>
		public Image TranslateImage(string token)
		{
			return InternalTranslateImage(token);
		}

		/// <summary>
		/// Base class function for translating a resource icon. Always overwrite
		/// this method to implement a useful translation mechanism. The base function
		/// always returns null.
		/// </summary>
		/// <param name="token">
		/// Resource identifier of the icon to be translated.
		/// </param>
		/// <returns>Translated icon</returns>
		protected virtual Icon InternalTranslateIcon(string token)
		{
			// default function is just an empty implementation
			return null;
		}

		/// <summary>
		/// Translates a resource identifier to its corresponding icon.
		/// This method depends on the Manager property being initialized. 
		/// </summary>
		/// <param name="token">Resource identifier of the icon to be translated.</param>
		/// <returns>Translated icon</returns>
		public Icon TranslateIcon(string token)
		{
			return InternalTranslateIcon(token);
		}


		#endregion

		#region LocalizationManager_EventMethods

		/// <summary>
		/// OnUICultureChanged event handler function
		/// to be called by derived classes.
		/// </summary>
		/// <param name="culture">
		/// Culture of the event handler
		/// </param>
		protected virtual void OnUICultureChanged(CultureInfo culture)
		{
			// event information of culture event
			UICultureChangedEventArgs e = new UICultureChangedEventArgs(culture);


			// call the event handler
			if (this.eventUICultureChanged != null)
			{
				// Raised with this manager as sender, not with the global resource manager that
				// reported the change.
				this.eventUICultureChanged(this, e);
			}
		}

		/// <summary>
		/// UICulture changed event handler.
		/// Callback handler for the global resource manager.
		/// </summary>
		protected void CultureChangedEventHandler(object sender, UICultureChangedEventArgs args)
		{
			// Stores the new culture before notifying, so handlers already see the updated value.
			currentUICulture = args.UICultureInfo;
			OnUICultureChanged(currentUICulture);
		}

		#endregion
	}

	#endregion

	#region Localization_Managers

	/// <summary>
	/// Description of AssemblyResource.
	/// </summary>
	public class AssemblyResource : LocalizationManager
	{

		#region AssemblyResource_Constructors

		/// <summary>
		/// Constructor
		/// Creates a new Assemblyresource object.
		/// </summary>
		protected internal AssemblyResource() : base()
		{
		}

		#endregion

		#region AssemblyResource_Variables

		/// <summary>
		/// ResourceManager instance.
		/// </summary>
		private ResourceManager _resourceManager;

		#endregion

		
		#region AssemblyResource_Properties

		/// <summary>
		/// Identifies this manager as backed by a resource assembly.
		/// </summary>
		public override LocalizationManagerTypes type
		{
			get { return LocalizationManagerTypes.AssemblyResource; }
		}

		#endregion

		#region AssemblyResource_Methods



		/// <summary>
		/// Sets the resource manager used for retrieval.
		/// </summary>
		/// <param name="resman">resource manager</param>
		public void SetAssembly(ResourceManager resman)
		{
			_resourceManager = resman;
		}
	

		
		/// <summary>
		/// Sets the resource assembly and corresponding base name.
		/// </summary>
		/// <param name="baseName">Name of the resource base.</param>
		/// <param name="assemblyPath">Path to the dll containing the resource file.</param>
		public void SetAssembly(string baseName, string assemblyPath)
		{
			try 
			{
				// LoadFrom loads by path; the assembly then stays loaded for the life of the
				// application domain.
				System.Reflection.Assembly thisAssemblyCopy = System.Reflection.Assembly.LoadFrom(assemblyPath);
				_resourceManager = new ResourceManager(baseName, thisAssemblyCopy);
			}
			catch(System.Exception e)
			{
				// Both inputs go into the message so a bad base name can be told apart from a bad
				// path.
				throw new CreateAssemblyResourceException("baseName = "+baseName+"; assemblyPath = "+assemblyPath,e);
			}
		}

		#endregion
		
		#region AssemblyResource_TranslationMethods

		/// <summary>
		/// Translates a string method.
		/// </summary>
		/// <param name="token">string to be translated.</param>
		/// <returns>string that was translated.</returns>
		protected override string InternalTranslateString(string token)
		{
			try
			{
				// The cache key joins base name, current thread UI culture and token, so each
				// culture is cached on its own. With base name "A.Res", culture "de-DE" and token
				// "Save" the key is "A.Resde-DESave". Parts are joined with no separator, so
				// different splits can produce the same key.
				string key = this._resourceManager.BaseName +
								System.Threading.Thread.CurrentThread.CurrentUICulture +
									token;
				string retval;
				// On a cache miss the shared cache is marked dirty before the new entry is added.
				// A null result is also cached.
				if (!ResourceItemCache.GetString(key, out retval))
				{
                    GlobalResourceManager.ResourceItemCache.Dirty = true;
                    retval = _resourceManager.GetString(token);
                    ResourceItemCache.AddObject(key, retval);
				}

                return retval;
			}
			catch(System.Exception e)
			{
				// Any failure, including a null _resourceManager before SetAssembly was called,
				// comes out as a TranslationException.
				throw new TranslationException(TranslationException.ResourceType.StringResource, null, e);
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
				string key = this._resourceManager.BaseName +
					System.Threading.Thread.CurrentThread.CurrentUICulture +
					token;
				Image retval;
				if (!ResourceItemCache.GetImage(key, out retval))
				{
                    GlobalResourceManager.ResourceItemCache.Dirty = true;
                    object tempImage = _resourceManager.GetObject(token);
                    // Objects that are not images turn into null here and are cached as null; no
                    // error is raised.
                    retval = tempImage as Image;
                    ResourceItemCache.AddObject(key, retval);
				}

                return retval;
			}
			catch(System.Exception e)
			{
				throw new TranslationException(TranslationException.ResourceType.ImageResource, null, e);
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
                string key = this._resourceManager.BaseName + System.Threading.Thread.CurrentThread.CurrentUICulture + token;
                Icon retval;
                if (!ResourceItemCache.GetIcon(key, out retval))
                {
                    object value = _resourceManager.GetObject(token);
                    // Unlike images, a found object of the wrong type fails loudly. A missing
                    // entry (null) is cached as null.
                    if (value != null && !(value is Icon))
                    {
                        StringBuilder sb = new StringBuilder("The object found for the given token is not an icon object.");
                        sb.AppendLine();
                        sb.Append("Token = "); sb.AppendLine(token);
                        sb.Append("Assembly Base Name = "); sb.Append(_resourceManager.BaseName);
                        throw new System.Exception(sb.ToString());
                    }

                    retval = value as Icon;

                    // Dirty is set only after the type check, so a failed lookup leaves the cache
                    // unchanged.
                    GlobalResourceManager.ResourceItemCache.Dirty = true;
                    ResourceItemCache.AddObject(key, retval);
                }

                return retval;
            }
            catch (System.Exception e)
            {
                throw new TranslationException(TranslationException.ResourceType.IconResource, null, e);
            }
		}

		#endregion
	}


	#endregion
}
