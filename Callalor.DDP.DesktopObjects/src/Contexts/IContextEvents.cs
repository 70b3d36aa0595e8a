/*
 * Declares handler signatures for contexts, each with an object sender and EventArgs.
 */
using System;

namespace Callalor.DDP.DesktopObjects.Contexts
{
	public interface IContextEvents
	{
		void ContextStateChanged(object sender, System.EventArgs args);

		void EnabledChanged(object sender, System.EventArgs args);
	}
}
