/*
 * Abstract base exposing the four status bar manager events (registered, unregistered, activated
 * and deactivated), all using StatusbarManagerEventHandler; subclasses must supply the event
 * implementations.
 */
using System;
using Callalor.DDP.DesktopServices.StatusbarManager;
using SCon = System.Console;

namespace Callalor.DDP.DesktopServices.StatusbarManager
{
	public abstract class StatusbarManagerEvents
	{
        public abstract event StatusbarManagerEventHandler StatusbarRegistered;

        public abstract event StatusbarManagerEventHandler StatusbarUnRegistered;

        public abstract event StatusbarManagerEventHandler StatusbarActivated;

        public abstract event StatusbarManagerEventHandler StatusbarDeactivated;
	}
}
