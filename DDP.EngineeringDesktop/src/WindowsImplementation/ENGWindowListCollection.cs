#region

using System.Collections.Specialized;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DocumentWindowManager;

#endregion

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
	/// <summary>
	/// Implementation of the IWindowList interface to store a collection of windows of 
	/// docwindows type
	/// </summary>
	public class ENGWindowListCollection : NameObjectCollectionBase, IWindowList
	{
		/// <summary>
		/// Add a window to the collection
		/// </summary>
		/// <param name="newWindow">window to add</param>
		public void Add(Window newWindow)
		{
			// The window GUID is the key; NameObjectCollectionBase allows a second entry with the
			// same key, so a window added twice is listed twice.
			BaseAdd(newWindow.GUID, newWindow);
		}

		int IWindowList.Count
		{
			get { return base.Count; }
		}

		/// <summary>
		/// Index follows insertion order.
		/// </summary>
		Window IWindowList.GetAt(int index)
		{
			return (Window) BaseGet(index);
		}
	}
}
