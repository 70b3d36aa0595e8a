using System;



namespace Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation
{
	/// <summary>
	/// This structure defines the namespace used within the configuration file
	/// </summary>
	public struct Namespace 
	{
		/// <summary>
		/// This prefix must match the "ns:" prefix used in the XPaths strings below.
		/// </summary>
		public static String ID = "ns";
		public static String Name = "uri://ObvoTix/DDP/configuration/desktop";
	}

	public struct SequenceNamespace
	{
		public static String ID = "ns";
		public static String Name = "uri://ObvoTix/DDP/configuration/desktop/loadingsequenceconfig";
	}

	/// <summary>
	/// This structure defines the XPath-Strings for 
	/// searching within the configuration file 
	/// </summary>
	public struct XPaths 
	{
		/// <summary>
		/// Both paths use the "ns" prefix, so the desktop configuration namespace must be
		/// registered under that prefix.
		/// </summary>
		public static String LoadApplications		= "/ns:CONFIG/ns:LoadApplications/ns:LoadApplication";
		public static String ApplicationInfo		= "/ns:CONFIG/ns:ApplicationInfos/ns:ApplicationInfo";
	}

	/// <summary>
	/// This structure defines XML-Attribute-Names which were used in the configuration file
	/// </summary>
	public struct Attributes 
	{
		/// <summary>
		/// Attribute names are matched case-sensitively in XML, so they must match the
		/// configuration exactly.
		/// </summary>
		public static String ApplicationID			= "AppID";
		public static String Assembly				= "assembly";
		public static String Type					= "type";
		public static String DelayLoading			= "delayloading";
	}
}
