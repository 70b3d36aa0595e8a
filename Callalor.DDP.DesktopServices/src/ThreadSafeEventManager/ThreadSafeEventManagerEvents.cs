/*
 * Abstract base declaring one MessageReceived event whose handler takes an id and IntPtr.
 */
using System;
using SCon = System.Console;
using Callalor.DDP.DesktopServices.ThreadSafeEventManager;

namespace Callalor.DDP.DesktopServices.ThreadSafeEventManager
{
	public abstract class ThreadSafeEventManagerEvents
	{
        public abstract event MessageRecievedHandler MessageReceived;
	}
}
