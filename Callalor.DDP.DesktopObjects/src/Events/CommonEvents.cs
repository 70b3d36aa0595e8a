using System;
using System.Resources;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.References;

namespace Callalor.DDP.DesktopObjects.Events
{
	// This delegate is used to notify other DesktopObject
	// instances that a ChildDesktopObject has been created.
	public delegate void ChildObjectCreatedEventHandler(Object sender, ChildObjectCreatedEventArgs args);


	// This delegate is used to notify other DesktopObject
	// instances that the globalization context has changed.
	// This typically occurs when configuration moves from on
	// country to another (i.e. the locale changes).
	public delegate void CultureChangedEventHandler(Object sender, CultureChangedEventArgs args);

	/// <summary>
	/// Carries the hosted control event data used by IHostControlActionEvents.
	/// </summary>
	public delegate void HostControlActionEventHandler(Object sender, HostControlActionEventArgs args);

	// Layout modules raise this event whenever there is a change in a
	// saved Layout (with or without defaults) that has affected a
	// LayoutParameter.
	public delegate void LayoutParamSavedEventHandler(object sender, LayoutParamSavedEventArgs args);

	// A layout provider will raise this event whenever there is
	// a change in a saved Layout (with or without defaults).
	public delegate void LayoutSavedEventHandler(Object sender, LayoutSavedEventArgs args);

	// This delegate is used to notify that a DesktopObject
	// is created and added to the DDP.
	public delegate void ObjectAddedEventHandler(Object sender, ObjectAddedEventArgs args);


	// This delegate is used to notify that a DesktopObject
	// is created and added to the DDP.
	public delegate void ObjectAddedRemovedEventHandler(Object sender, ObjectAddedRemovedEventArgs args);


	// This delegate is used to notify that a DesktopObject
	// is removed from the DDP.
	public delegate void ObjectRemovedEventHandler(Object sender, ObjectRemovedEventArgs args);


	// This delegate is used to notify when the invalid property name is read from the xml file.
	// The user can provide the value for the invalid property.
	public delegate void PropertyNameInvalidEventHandler(object sender, PropertyNameInvalidEventArgs args);


	// This delegate is used to notify when the wrong value has read is read from the xml file.
	// The user can override the result by providing the resoluton.
	public delegate void PropertyTypeInvalidEventHandler(object sender, PropertyTypeInvalidEventArgs args);


	// This delegate is used to notify that a reference is invalid
	// due to the target object not existing.
	// This event is raised by the DesktopObject's implementation of
	// IDesktopObjectReference.
	public delegate void ReferenceInvalidEventHandler(Object sender, ReferenceInvalidEventArgs args);
	 

	// This delegate is used to notify that a reference is valid
	// again due to the target object not existing
	// This event is raised by the DesktopObject's implementation of
	// IDesktopObjectReference.
	public delegate void ReferenceValidEventHandler(Object sender, ReferenceValidEventArgs args);
}
