using System;
using System.Diagnostics;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.Logging.EventSchema;

namespace Callalor.DDP.DesktopFoundationLayer
{
	/// <summary>
	/// Helpers shared by the classes of the desktop foundation layer.
	/// </summary>
	public static class DFLUtils
	{
		/// <summary>
		/// Gets the key under which the layout of a window is kept: the GUID of its desktop
		/// object pool followed by its access path.
		/// </summary>
		public static string GetWindowKey(DesktopObject window)
		{
			if (window == null)
			{
				return string.Empty;
			}
			string key = string.Empty;
			if (IsDesktopObjectPoolGuidProvided(window))
			{
				key = window.AttachedDesktopObjectPool.GUID;
			}
			return key + window.AccessPath;
		}

		/// <summary>
		/// Tells whether the window belongs to a desktop object pool that has a GUID.
		/// </summary>
		public static bool IsDesktopObjectPoolGuidProvided(DesktopObject window)
		{
			return window != null && window.AttachedDesktopObjectPool != null
				&& !string.IsNullOrEmpty(window.AttachedDesktopObjectPool.GUID);
		}

		/// <summary>
		/// Writes an exception to the trace.
		/// </summary>
		public static void TraceException(Exception exception)
		{
			if (exception == null)
			{
				return;
			}
			ErrorMessageEvent.Raise(exception.GetType().FullName + ": " + exception.Message, 0, exception.StackTrace);
			Trace.WriteLine(exception.ToString());
		}
	}
}
