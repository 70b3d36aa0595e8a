/*
 * Keeps an ordered list of desktop objects with unique names: both adding paths look the name up
 * through the inherited name indexer first and throw DuplicateNameException rather than store a
 * second object under that name.
 */
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.DesktopObjects.UserFriendlyNames;

namespace Callalor.DDP.DesktopObjects.Collections
{
	internal class DesktopObjectListImpl : DesktopObjectCollectionImpl
	{
		#region constructors & destructor
		public DesktopObjectListImpl()
		{
		}
		#endregion
		#region manipulation
		public void InsertAt(int index, DesktopObject newDesktopObject)
		{
			// A null object fails here with NullReferenceException on Name, before the list is
			// touched.
			if  ( this[newDesktopObject.Name] != null )
				throw new DuplicateNameException(newDesktopObject.Name,GetType().FullName);
			this.Insert(index,newDesktopObject);
		}
		public void Add(DesktopObject newDesktopObject)
		{
			if  ( this[newDesktopObject.Name] != null )
				throw new DuplicateNameException(newDesktopObject.Name,GetType().FullName);
			base.Add(newDesktopObject);
		}
		/// <summary>
		/// Removal needs no name check; it deletes by position through the inherited RemoveAt.
		/// </summary>
		public void RemoveItemAt(int index)
		{
			this.RemoveAt(index);
		}
		#endregion
	}
}
