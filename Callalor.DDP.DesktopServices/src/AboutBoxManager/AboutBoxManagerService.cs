using System;
using System.Drawing;
using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.AboutBoxManager
{
	/// <summary>
	/// The AboutBoxManagerService offers context based about box support
	/// </summary>
	/// <remarks>
	/// Usage of this service and about box is relatively simple:
	///
	/// 1. Customer specific application creates an ActionGroup menu entry using the
	///    <see cref="Callalor.DDP.DesktopServices.AboutBoxManager.AboutBoxManagerService.MenuEntrySlotGUID"/>. 
	/// 2. The Class implements the desktop service interfaces IDesktopServiceProvider and
	///    IDesktopServiceConsumer and needs to register at the AboutBoxManagerService.
	///    In the callback function InitializeDesktopServiceProvider it should then get a
	///    reference to the IDesktopMenuBuilderManager (see FrameManagerServices) service
	///    and register a callback function that will be called when the application context has changed.
	///    In this function the IDesktopMenuBuilderManager Interface its MenuBuilder object (defined as a string)
	///    and the GetDesktopMenuBuilderManager callback will be called by the framework.
	/// 3. The class needs then to create a string containing the menu definition for the About Box.
	///    It will be registered by the DesktopMenuBuilderManager implementation automatically.
	/// 4. This string should containt the url where the html file with the about box information is located on the hard disc.
	///    That is optional. To receive this string at runtime you must provide the following assembly metadata to the instance
	///    that will execute your code:
	///    [assembly: Callalor.DDP.DesktopServices.AboutBoxManager.AboutImage("aboutimage.html")].
	///    You can change the name "aboutimage.html" with the appropriate file name containing the information you want to show.
	/// </remarks>
	public class AboutBoxManagerService : IServiceInfo
	{
		/// <summary>
		/// The guid to get the AboutBoxManagerService as desktop service.
		/// </summary>
		public static readonly string GUID = "{5118D8BD-CDD2-4edf-8FAB-8CF16274E421}";

		/// <summary>
		/// The guid of the Help Slot
		/// </summary>
		public static readonly string MenuEntrySlotGUID = "{82FEDBD7-0727-448d-81C9-493EA8945E18}";
	}

	/// <summary>
	/// Common base for the assembly-level about box attributes. The value is held as an object so
	/// that string and bitmap subclasses can share one storage field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
	public abstract class AboutBoxBaseAttribute : Attribute
	{
		private object _attributeValue;

		/// <summary>
		/// The value is stored as given, and null is accepted.
		/// </summary>
		protected AboutBoxBaseAttribute(object attributeValue)
		{
			_attributeValue = attributeValue;
		}

		/// <summary>
		/// Virtual so that subclasses can expose the same stored value with a narrower type.
		/// </summary>
		public virtual object AttributeValue
		{
			get => _attributeValue;
			set => _attributeValue = value;
		}
	}

	/// <summary>
	/// Base for about box attributes whose value is text.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
	public abstract class AboutBoxStringAttribute : AboutBoxBaseAttribute
	{
		protected AboutBoxStringAttribute(string attributeValue) : base(attributeValue)
		{
		}

		/// <summary>
		/// This declaration hides the object-typed AttributeValue of the base class rather than
		/// overriding it. Code that sees the attribute as AboutBoxBaseAttribute gets the object,
		/// and code that sees this type gets the string.
		/// </summary>
		public virtual string AttributeValue
		{
			// ToString throws if the stored value is null, for example after the setter was given
			// null.
			get => base.AttributeValue.ToString();
			set => base.AttributeValue = value;
		}
	}

	/// <summary>
	/// Base for about box attributes whose value is a bitmap.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
	public abstract class AboutBoxBitmapAttribute : AboutBoxBaseAttribute
	{
		protected AboutBoxBitmapAttribute(Bitmap attributeValue) : base(attributeValue)
		{
		}

		public virtual Bitmap AttributeValue
		{
			// The as cast gives null when the stored value is not a Bitmap, so no exception is
			// thrown.
			get => base.AttributeValue as Bitmap;
			set => base.AttributeValue = value;
		}
	}

	/// <summary>
	/// First String that is shown in the About Box.
	/// </summary>
	/// <remarks>
	/// This is intended for product names. If not specified, it defaults to the
	/// product name from the <see cref="System.Reflection.Assembly"/>.
	/// </remarks>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false)]
	public class AboutInfo1 : AboutBoxStringAttribute
	{
		public AboutInfo1(string attributeValue) : base(attributeValue)
		{
		}

		/// <summary>
		/// The parameterless form stores an empty string, so AttributeValue returns "" and not
		/// null.
		/// </summary>
		public AboutInfo1() : base("")
		{
		}
	}

	/// <summary>
	/// Second String that is shown in the About Box.
	/// </summary>
	/// <remarks>
	/// This is intended for version/build information.
	/// </remarks>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false)]
	public class AboutInfo2 : AboutBoxStringAttribute
	{
		public AboutInfo2(string attributeValue) : base(attributeValue)
		{
		}

		public AboutInfo2() : base(string.Empty)
		{
		}
	}

	/// <summary>
	/// Third String that is shown in the About Box.
	/// </summary>
	/// <remarks>
	/// This is intended for legal statements.
	/// </remarks>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false)]
	public class AboutInfo3 : AboutBoxStringAttribute
	{
		public AboutInfo3(string attributeValue) : base(attributeValue)
		{
		}

		public AboutInfo3() : base(string.Empty)
		{
		}
	}

	/// <summary>
	/// Fourth String that is shown in the About Box.
	/// </summary>
	/// <remarks>
	/// This is intended for notices.
	/// </remarks>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false)]
	public class AboutInfo4 : AboutBoxStringAttribute
	{
		public AboutInfo4(string attributeValue) : base(attributeValue)
		{
		}

		public AboutInfo4() : base(string.Empty)
		{
		}
	}

	/// <summary>
	/// Image that is shown in the top-left corner of the About Box.
	/// </summary>
	/// <remarks>
	/// This is intended for the company logo or product image.
	/// </remarks>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false)]
	public class AboutInfoIcon : AboutBoxBaseAttribute
	{
		/// <summary>
		/// Any object is accepted here, and the type is not checked by this class.
		/// </summary>
		public AboutInfoIcon(object attributeValue) : base(attributeValue)
		{
		}

		/// <summary>
		/// With this constructor the stored value is null.
		/// </summary>
		public AboutInfoIcon() : base(null)
		{
		}
	}

	/// <summary>
	/// The second argument false makes use of this attribute a compiler warning only, not an error.
	/// </summary>
	[Obsolete("Applications should use AboutInfoIcon attribute instead.", false)]
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false)]
	public class AboutIcon : AboutBoxStringAttribute
	{
		public AboutIcon(string attributeValue) : base(attributeValue)
		{
		}

		public AboutIcon() : base(string.Empty)
		{
		}
	}

	/// <summary>
	/// No longer used. Please use <see cref="AboutInfoIcon"/> instead.
	/// </summary>
	[Obsolete("Applications should use the IBrandingManager Core Service instead.")]
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false)]
	public class AboutMainImage : AboutBoxBitmapAttribute
	{
		public AboutMainImage(Bitmap attributeValue) : base(attributeValue)
		{
		}

		/// <summary>
		/// With this constructor the stored value is null, so AttributeValue returns null.
		/// </summary>
		public AboutMainImage() : base(null)
		{
		}
	}

	/// <summary>
	/// No longer used. Please use <see cref="AboutInfo3"/> instead.
	/// </summary>
	[Obsolete("Applications should use the Branding Core Service Service instead.")]
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false)]
	public class AboutLegalStatement : AboutBoxStringAttribute
	{
		public AboutLegalStatement(string attributeValue) : base(attributeValue)
		{
		}

		public AboutLegalStatement() : base(string.Empty)
		{
		}
	}

	/// <summary>
	/// The name of an HTML file that is displayed between
	/// the <see cref="AboutLegalStatement"/> and <see cref="AboutInfo4"/> strings.
	/// </summary>
	[Obsolete("Applications should use the IBrandingManager Core Service instead.")]
	public class AboutImage : AboutBoxStringAttribute
	{
		/// <summary>
		/// Unlike the other about box attributes, this one carries no AttributeUsage of its own. It
		/// inherits assembly-only use with AllowMultiple true from its base.
		/// </summary>
		public AboutImage(string attributeValue) : base(attributeValue)
		{
		}

		public AboutImage() : base(String.Empty)
		{
		}
	}
}
