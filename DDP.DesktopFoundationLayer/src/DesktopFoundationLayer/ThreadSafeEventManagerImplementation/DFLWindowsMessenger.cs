using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Callalor.DDP.DesktopFoundationLayer.ThreadSafeEventManagerImplementation
{
	/// <summary>
	/// A hidden control on the frame that hands messages from any thread over to the thread of
	/// the frame: a posted message is delivered later, a sent one before the call returns.
	/// </summary>
	public class DFLWindowsMessenger : Control
	{
		/// <summary>First id handed out by <see cref="GenerateMessageID"/> (WM_USER + 0x100).</summary>
		private const int FirstMessageId = 0x0500;

		private static int _lastMessageId = FirstMessageId;

		/// <summary>
		/// Raised on the frame's thread for each message.
		/// </summary>
		public event WindowsMessageHandler WindowsMessageRecieved;

		public DFLWindowsMessenger()
		{
			Visible = false;
			// The handle ties the messenger to the thread that makes it (the frame's thread),
			// also while it stays hidden.
			CreateHandle();
		}

		/// <summary>
		/// Hands out a message id not used before.
		/// </summary>
		public int GenerateMessageID()
		{
			return Interlocked.Increment(ref _lastMessageId);
		}

		/// <summary>
		/// Queues a message; it is delivered on the frame's thread after the call returns.
		/// </summary>
		public void PostWindowsMessage(int id, IntPtr arg)
		{
			BeginInvoke(new WindowsMessageHandler(OnWindowsMessageRecieved), id, arg);
		}

		/// <summary>
		/// Delivers a message on the frame's thread and waits until it is handled.
		/// </summary>
		public void SendWindowsMessage(int id, IntPtr arg)
		{
			if (InvokeRequired)
			{
				Invoke(new WindowsMessageHandler(OnWindowsMessageRecieved), id, arg);
			}
			else
			{
				OnWindowsMessageRecieved(id, arg);
			}
		}

		/// <summary>
		/// Wraps an object so that it can travel as a message argument.
		/// </summary>
		public static IntPtr ObjectToInPtr(object obj)
		{
			if (obj == null)
			{
				return IntPtr.Zero;
			}
			return GCHandle.ToIntPtr(GCHandle.Alloc(obj));
		}

		/// <summary>
		/// Unwraps an object made by <see cref="ObjectToInPtr"/>; the wrapper is released.
		/// </summary>
		public static object IntPtrToObject(IntPtr ptr, Type typeofObject)
		{
			if (ptr == IntPtr.Zero)
			{
				return null;
			}
			GCHandle handle = GCHandle.FromIntPtr(ptr);
			object obj = handle.Target;
			handle.Free();
			if (obj != null && typeofObject != null && !typeofObject.IsInstanceOfType(obj))
			{
				throw new InvalidCastException("The message argument is a " + obj.GetType().FullName + ", not a " + typeofObject.FullName + ".");
			}
			return obj;
		}

		private void OnWindowsMessageRecieved(int id, IntPtr arg)
		{
			WindowsMessageHandler handler = WindowsMessageRecieved;
			if (handler != null)
			{
				handler(id, arg);
			}
		}
	}
}
