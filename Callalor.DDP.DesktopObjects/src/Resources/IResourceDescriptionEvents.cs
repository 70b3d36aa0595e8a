/*
 * Declares a single handler signature taking an object sender and CultureChangedEventArgs.
 */
using System;
using System.Resources;

using Callalor.DDP.DesktopObjects.Events;




namespace Callalor.DDP.DesktopObjects.Resources
{
	public interface IResourceDescriptionEvents
	{
		void CultureChanged(Object sender, CultureChangedEventArgs args);
	}
}
