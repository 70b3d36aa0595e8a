/*
 * Declares four binder handler signatures, each passing only a sender and plain EventArgs, which
 * hold no data.
 */
using System;

namespace Callalor.DDP.DesktopObjects.Contexts
{
	public interface IPropertyToContextBinderEvents
	{
		void PropertyNameChanged(Object sender, EventArgs args);

		void DisconnectedValueChanged(Object sender, EventArgs args);

		void EnabledStateChanged(Object sender, EventArgs args);

		void DisabledStateChanged(Object sender, EventArgs args);
	}
}
