using System;
using Callalor.DDP.FoundationObjects.Services;
using Microsoft.Win32;

namespace Callalor.DDP.DesktopServices.ThreadSafeEventManager
{
	/// <summary>
	/// Enables thread safe events to be passed through DDP's Events.
	/// </summary>
	public interface IThreadSafeEventManagerEvents
	{
		/// <summary>
		/// The same arguments as those passed to post or send.
		/// </summary>
		void MessageReceived(int id, IntPtr args);
	}

	/// <summary>
	/// The type name is spelled Recieved, and code refers to it by that name.
	/// </summary>
	public delegate void MessageRecievedHandler(int id, IntPtr args);
}
