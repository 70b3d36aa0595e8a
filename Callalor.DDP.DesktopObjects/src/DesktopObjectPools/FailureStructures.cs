namespace Callalor.DDP.DesktopObjects.DesktopObjectPools
{
	using System;
	using System.Reflection;
	using System.Drawing;
	using System.Resources;
	
	/// <summary>
	/// Basic system failure structure
	/// </summary>
	public class FailureStructure
	{
		/// <summary>
		/// Both the object and the exception are fixed at construction. The two flags below start
		/// false, so by default no fallback is used and the exception is not rethrown.
		/// </summary>
		private readonly DesktopObject _ddpObject;
		private readonly Exception _exception;
		private bool _useFallBackValue;
		private bool _throwException;

		internal FailureStructure(DesktopObject ddpObject, Exception exception)
		{
			_ddpObject = ddpObject;
			_exception = exception;
		}

		/// <summary>
		/// The conflicting desktop object
		/// </summary>
		public DesktopObject DDPObject
		{
			get
			{
				return _ddpObject;
			}
		}

		/// <summary>
		/// The thrown exception
		/// </summary>
		public Exception Exception
		{
			get
			{
				return _exception;
			}
		}

		/// <summary>
		/// Throw the exception in <see cref="Exception"/> after the event or not.
		/// </summary>
		public bool ThrowException
		{
			get
			{
				return _throwException;
			}
			set
			{
				_throwException = value;
			}
		}

		/// <summary>
		/// Use the fallback value in this eventargs instead.
		/// </summary>
		public bool UseFallBackValue
		{
			get
			{
				return _useFallBackValue;
			}
			set
			{
				_useFallBackValue = value;
			}
		}


	}

	/// <summary>
	/// Failure structure for error while save of a resource desktop object
	/// </summary>
	public class FailureResourceIconStructure: FailureStructure
	{
		private Icon _fallBackIcon;

		internal FailureResourceIconStructure(DesktopObject obj, Exception ex): base(obj, ex)
		{
			// Each instance loads a new Icon from the embedded resource. The resource name must
			// match the embedded name exactly, including the namespace prefix, or no stream is
			// found.
			this._fallBackIcon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("Callalor.DDP.DesktopObjects.Resources.BuildError.ico"));
		}

		/// <summary>
		/// The fallback icon to use in this place instead
		/// </summary>
		public Icon FallBackIcon
		{	
			get
			{
				return this._fallBackIcon;
			}
			set
			{
				this._fallBackIcon = value;
			}
		}
	}

	/// <summary>
	/// Failure structure for error while save of a resource desktop object
	/// </summary>
	public class FailureResourceImageStructure: FailureStructure
	{
		private Image _fallBackImage;

		internal FailureResourceImageStructure(DesktopObject obj, Exception ex): base(obj, ex)
		{
			// The image is a new bitmap converted from the same embedded icon, so every instance
			// holds its own copy.
			this._fallBackImage = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("Callalor.DDP.DesktopObjects.Resources.BuildError.ico")).ToBitmap();
		}

		/// <summary>
		/// The fallback image to use in this place instead
		/// </summary>
		public Image FallBackImage
		{
			get
			{
				return this._fallBackImage;
			}
			set
			{
				this._fallBackImage = value;
			}
		}
	}

	/// <summary>
	/// Failure structure for error while save of a resource desktop object
	/// </summary>
	public class FailureResourceTextStructure: FailureStructure
	{
		private readonly ResourceManager _resourceManager;
		private string _fallBackText;

		internal FailureResourceTextStructure(DesktopObject obj, Exception ex): base(obj, ex)
		{
			// The base name must match the embedded .resources name. The lookup uses the current
			// UI culture, and GetString returns null when the "fallbackText" key is absent.
			this._resourceManager = new ResourceManager("Callalor.DDP.DesktopObjects.Resources.DesktopObjects", Assembly.GetExecutingAssembly());
			this._fallBackText = _resourceManager.GetString("fallbackText");
		}

		/// <summary>
		/// The fallback text to use in this place instead
		/// </summary>
		public string FallBackText
		{
			get
			{
				return this._fallBackText;
			}
			set
			{
				this._fallBackText = value;
			}
		}
	}
}
