/*
 * Declares three user friendly name handler signatures, each taking an object sender and
 * EventArgs.
 */
using System;

namespace Callalor.DDP.DesktopObjects.UserFriendlyNames
{
   	public interface IUserFriendlyNameEvents
	{
		void LinkGUIDChanged(Object sender, EventArgs args);
		void FriendlyNameChanged(Object sender, EventArgs args);
		void UserFriendlyNameReady(Object sender, EventArgs args);
	}
}
