using System;
using Microsoft.Win32;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.ThreadSafeEventManager
{
	/// <summary>
	/// Allows clients to send and post windows messages back to the GUI thread
	/// for safe processing.
	/// </summary>
	public interface IThreadSafeEventManager
	{
		/// <summary>
		/// Lets the Users post their messages by using the id and the args.
		/// </summary>
		void PostWindowsMessage(int id, IntPtr arg);

		/// <summary>
		/// Lets the Users send messages by using the id and the args.
		/// </summary>
		void SendWindowsMessage(int id, IntPtr arg);

		/// <summary>
		/// Converts an object to an IntPtr for use as the arg to sendWinMessage
		/// or PostWinMessage. Takes the actual reference to the passed in object.
		/// </summary>
		IntPtr ObjectToInPtr(object obj);

		/// <summary>
		/// Converts IntPtr back to its rightful Object.
		/// </summary>
		object IntPtrToObject(IntPtr ptr, Type typeofObject);

		/// <summary>
		/// Returns a new ID you can use when sending or posting windows messages.
		/// </summary>
		int GenerateMessageID();

		/// <summary>
		/// MessageReceived is raised from here.
		/// </summary>
		ThreadSafeEventManagerEvents Events
		{
			get;
		}

	}
}
