using System;

using Callalor.DDP.DesktopObjects.Events;

namespace Callalor.DDP.DesktopObjects.DesktopObjectPools
{
   	/// <summary>
   	/// Events raised by a desktop object pool.
   	/// </summary>
   	public interface IDesktopObjectPoolEvents
	{
		/// <summary>
		/// Raised when the pool creates a child object.
		/// </summary>
		void ChildObjectCreated(Object sender, ChildObjectCreatedEventArgs args);

		/// <summary>
		/// Raised when the culture of the pool changes.
		/// </summary>
		void CultureChanged(Object sender, CultureChangedEventArgs args);
	}

	// Defines an internal interface to provide a creation method for an object pool.
	public interface IDesktopObjectPoolInternal
	{
		// This method is used to instantiate and create the objects referenced by
		// the descendants of this object pool.
		void Create();

		// This method is used to destroy all the objects referenced by
		// this object pool and its descendants and also used to exit the DDP
		// framework.
		void Destroy( Boolean shutdown );
	}

		// this delegate should be invoked whenever a failure occurs out
		// of context of a DesktopObject (i.e. in a callback not contained in
		// a DesktopObject
	public delegate void HandleFailure( FailureStructure failureStructure );
}
