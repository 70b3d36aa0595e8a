/*
 * Declares a delegate and an interface whose ResourceItemChanged matches that delegate's
 * ResourceItem-typed sender; TokenChanged takes any object.
 */
using System;

using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DesktopObjects.Resources
{
	public delegate void ResourceItemChangedEventHandler(ResourceItem sender, EventArgs args);

	public interface IResourceItemEvents
	{
		void ResourceItemChanged(ResourceItem sender, EventArgs args);

		void TokenChanged(Object sender, EventArgs args);
	}
}
