/*
 * Provides the argument types for the layout loading and layout loaded notifications, together
 * with the layout manager's lookup key. Both args types carry the same three immutable values: a
 * layout guid and two flags named Actions and Windows.
 */
using System;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.DesktopLayoutManager
{
	public class LayoutLoadedEventArgs : EventArgs
	{
		private readonly Boolean _actions;
		/// <summary>
		/// The String.Empty initializer is always overwritten by the constructor, so Guid is null
		/// whenever null is passed in.
		/// </summary>
		private readonly string _guid = String.Empty;
		private readonly Boolean _windows;

		public LayoutLoadedEventArgs(string guid, Boolean actions, Boolean windows)
		{
			_guid = guid;
			_actions = actions;
			_windows = windows;
		}

		public string Guid => _guid;

		public Boolean Actions => _actions;

		public Boolean Windows => _windows;
	}

	public class LayoutLoadingEventArgs : EventArgs
	{
		private readonly Boolean _actions;
		private readonly string _guid = String.Empty;
		private readonly Boolean _windows;

		public LayoutLoadingEventArgs(string guid, Boolean actions, Boolean windows)
		{
			_guid = guid;
			_actions = actions;
			_windows = windows;
		}

		public string Guid => _guid;

		public Boolean Actions => _actions;

		public Boolean Windows => _windows;
	}

	public class DesktopLayoutManagerService : IServiceInfo
	{
		// the guid to get the service
		public static readonly string GUID = "{18B7515E-A66D-4a54-A347-53EEC911E5AD}";

		/// <summary>
		/// Instance accessor for the static GUID, so an instance can report the key it is
		/// registered under.
		/// </summary>
		public string Guid => GUID;
	}
}
