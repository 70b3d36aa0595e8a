/*
 * Holds the object added to a collection and the index passed with it, and reads Type and GUID
 * from that object each time they are asked for.
 */
namespace Callalor.DDP.DesktopObjects.Events
{
	using System;

	public class ObjectAddedEventArgs : System.EventArgs
	{	
		// constructors
		#region CONSTRUCTORS

		protected internal ObjectAddedEventArgs(DesktopObject obj, int index) : base()
		{
			this._newObject = obj;
			this._index = index;
		}
		#endregion

		#region PROPERTIES

		public DesktopObject Object
		{
			get { return _newObject; } 
		}
	
		public System.Type Type
		{
			// Needs a non-null object; with null this throws a NullReferenceException.
			get { return _newObject.GetType(); }    
		}
	
		public string GUID
		{
			get { return _newObject.GUID; }
		}
	
		public int Index
		{
			get { return _index; }
		}
		#endregion
		
        #region DATA_MEMBERS

        /// <summary>
        /// Stored as passed and never checked against the collection's bounds.
        /// </summary>
        private readonly int _index;
        private readonly DesktopObject _newObject;
        #endregion
	}
}
