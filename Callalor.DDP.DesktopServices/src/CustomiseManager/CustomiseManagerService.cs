using System;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.CustomiseManager
{
	/// <summary>
	/// The service provides GUIDs to Items for the CustomiseManagerService
	/// </summary>
	public class CustomiseManagerGUIDs
	{
		/// <summary>
		/// The guid of the CustomiseSlot
		/// </summary>
		public static readonly string CustomiseSlotGUID = "{7F2F0B7D-C460-4313-AEF6-9B63B90C751A}";
	}

	/// <summary>
	/// CustomiseManager offers an entry slot for menu items used for customising specific
	/// environment issues.
	/// </summary>
	public class CustomiseManagerService : IServiceInfo
	{
		/// <summary>
		/// The guid to get the CustomiseManager as desktop service
		/// </summary>
		public static readonly string GUID = "{4FCC7764-EAAC-4e33-85EB-13F577B2D88D}";
	}	

	/// <summary>
	/// Carries no data, and a handler learns only that the event occurred.
	/// </summary>
	public class CustomiseManagerEventArgs : EventArgs
	{
	}
}
