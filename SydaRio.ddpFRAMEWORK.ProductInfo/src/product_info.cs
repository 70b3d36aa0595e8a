/*
 * Provides assembly-level about-box attributes that fetch their text or icon from this assembly's
 * embedded resources each time the value is read. Three string attributes look up fixed resource
 * keys, and the first one appends the assembly version. The icon attribute looks up the key passed
 * to its constructor. All four share the resource base name in Constants.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Drawing;
using Callalor.DDP.DesktopServices.AboutBoxManager;

namespace SydaRio.ddpFRAMEWORK.ProductInfo
{
	internal struct Constants
	{
		/// <summary>
		/// Base name of the embedded resource set; if no matching set is compiled into the
		/// assembly, each lookup throws MissingManifestResourceException.
		/// </summary>
		public const String RESOURCE = "SydaRio.ddpFRAMEWORK.ProductInfo.Resources";
	}

	//--------------------------------------------------------------------------
	#region Global AboutBox Information String 1 Attribute Class
	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = false)]
	public class ddpFRAMEWORKAboutInfo1 : AboutInfo1
	{
		public ddpFRAMEWORKAboutInfo1 ():base()
		{}

		public override string AttributeValue
		{
			get
			{
				// A new ResourceManager is built on every read; GetExecutingAssembly resolves to
				// this assembly, so resources come from here even when another assembly reads the
				// attribute.
				ResourceManager rm = new ResourceManager(Constants. RESOURCE, Assembly.GetExecutingAssembly ());
				string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
				return string.Format("{0} - {1}", rm.GetString("ddpFRAMEWORKAboutInfo1"), version);
			}
			set
			{
				base.AttributeValue = value;
			}
		}
	}
	#endregion Global AboutBox Information String 1 Attribute Class

	//--------------------------------------------------------------------------
	#region Global AboutBox Information String 2 Attribute Class
	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = false)]
	public class ddpFRAMEWORKAboutInfo2 : AboutInfo2
	{
		public ddpFRAMEWORKAboutInfo2 ():base()
		{}

		public override string AttributeValue
		{
			get
			{
				ResourceManager rm = new ResourceManager(Constants. RESOURCE, Assembly.GetExecutingAssembly ());
				return rm.GetString("ddpFRAMEWORKAboutInfo2");
			}
			set
			{
				base.AttributeValue = value;
			}
		}
	}
	#endregion Global AboutBox Information String 2 Attribute Class

	//--------------------------------------------------------------------------
	#region Global AboutBox Information String 3 Attribute Class
	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = false)]
	public class ddpFRAMEWORKAboutInfo3 : AboutInfo3
	{
		public ddpFRAMEWORKAboutInfo3 ():base()
		{}
				
		public override string AttributeValue
		{
			get
			{
				ResourceManager rm = new ResourceManager(Constants. RESOURCE, Assembly.GetExecutingAssembly ());
				return rm.GetString("ddpFRAMEWORKAboutInfo3");
			}
			set
			{
				base.AttributeValue = value;
			}
		}
	}
	#endregion Global AboutBox Information String 3 Attribute Class

	//--------------------------------------------------------------------------
	#region Global Icon Attribute Class
	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = false)]
	public class IconInfo : AboutInfoIcon
	{
		string token;
		/// <summary>
		/// The base receives an empty string, and the real resource key is kept in token for the
		/// getter.
		/// </summary>
		public IconInfo(string token) : base("")
		{
			this.token = token;
		}

		public override object AttributeValue
		{
			get
			{
				ResourceManager rm = new ResourceManager(Constants. RESOURCE, Assembly.GetExecutingAssembly ());
				// The as cast yields null when the key is missing or the resource is not an Icon,
				// so callers may receive null.
				Icon icon = rm.GetObject(token) as Icon;
				return icon;
			}
			set
			{
				base.AttributeValue = value;
			}
		}
	}
	#endregion Global Icon Attribute Class
}
