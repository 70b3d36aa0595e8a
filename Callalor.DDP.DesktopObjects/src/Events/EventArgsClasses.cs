using System;
using System.Globalization;
using System.Windows.Forms;

namespace Callalor.DDP.DesktopObjects.Events
{
	/// <summary>
	/// Carries the child object whose creation is reported by <see cref="ChildObjectCreatedEventHandler"/>.
	/// </summary>
	public class ChildObjectCreatedEventArgs : EventArgs
	{
		private readonly DesktopObject _childObject;

		protected internal ChildObjectCreatedEventArgs(DesktopObject childObject)
		{
			_childObject = childObject;
		}

		/// <summary>
		/// The created child object.
		/// </summary>
		public DesktopObject ChildObject
		{
			get { return _childObject; }
		}
	}

	/// <summary>
	/// Carries the culture that is current after a <see cref="CultureChangedEventHandler"/> change.
	/// </summary>
	public class CultureChangedEventArgs : EventArgs
	{
		private readonly CultureInfo _currentCulture;

		public CultureChangedEventArgs(CultureInfo currentCulture)
		{
			_currentCulture = currentCulture;
		}

		/// <summary>
		/// The new culture.
		/// </summary>
		public CultureInfo CurrentCulture
		{
			get { return _currentCulture; }
		}
	}

	/// <summary>
	/// Carries the control hosted by a host control action.
	/// </summary>
	public class HostControlActionEventArgs : EventArgs
	{
		private readonly Control _hostedControl;

		public HostControlActionEventArgs(Control hostedControl)
		{
			_hostedControl = hostedControl;
		}

		/// <summary>
		/// The hosted control; it may be null.
		/// </summary>
		public Control HostedControl
		{
			get { return _hostedControl; }
		}
	}

	/// <summary>
	/// Names the layout parameter (section and parameter id) whose saved value changed.
	/// </summary>
	public class LayoutParamSavedEventArgs : EventArgs
	{
		private readonly string _sectionId;
		private readonly string _paramId;

		public LayoutParamSavedEventArgs(string sectionId, string paramId)
		{
			_sectionId = sectionId;
			_paramId = paramId;
		}

		/// <summary>
		/// The section of the saved parameter.
		/// </summary>
		public string SectionID
		{
			get { return _sectionId; }
		}

		/// <summary>
		/// The id of the saved parameter.
		/// </summary>
		public string ParamID
		{
			get { return _paramId; }
		}
	}

	/// <summary>
	/// Names the GUID of the layout whose saved value changed.
	/// </summary>
	public class LayoutSavedEventArgs : EventArgs
	{
		private readonly string _guid;

		public LayoutSavedEventArgs(string guid)
		{
			_guid = guid;
		}

		/// <summary>
		/// The GUID the layout was saved under.
		/// </summary>
		public string Guid
		{
			get { return _guid; }
		}
	}

	/// <summary>
	/// Carries an object that was added to or removed from a desktop object pool.
	/// </summary>
	public class ObjectAddedRemovedEventArgs : EventArgs
	{
		private readonly DesktopObject _object;
		private readonly bool _removed;

		protected internal ObjectAddedRemovedEventArgs(DesktopObject obj, bool removed)
		{
			_object = obj;
			_removed = removed;
		}

		/// <summary>
		/// The added or removed object.
		/// </summary>
		public DesktopObject Object
		{
			get { return _object; }
		}

		/// <summary>
		/// True when the object was removed, false when it was added.
		/// </summary>
		public bool Removed
		{
			get { return _removed; }
		}
	}

	/// <summary>
	/// Carries the object just removed from a collection.
	/// </summary>
	public class ObjectRemovedEventArgs : EventArgs
	{
		private readonly DesktopObject _removedObject;

		protected internal ObjectRemovedEventArgs(DesktopObject obj)
		{
			_removedObject = obj;
		}

		/// <summary>
		/// The removed object.
		/// </summary>
		public DesktopObject Object
		{
			get { return _removedObject; }
		}
	}

	/// <summary>
	/// Raised for a property name read from xml that the object does not know.
	/// </summary>
	public class PropertyNameInvalidEventArgs : EventArgs
	{
		private readonly string _propertyName;

		public PropertyNameInvalidEventArgs(string propertyName)
		{
			_propertyName = propertyName;
		}

		/// <summary>
		/// The property name that was read.
		/// </summary>
		public string PropertyName
		{
			get { return _propertyName; }
		}
	}

	/// <summary>
	/// Raised for a value read from xml that does not fit its property.
	/// </summary>
	public class PropertyTypeInvalidEventArgs : EventArgs
	{
		private readonly string _propertyName;
		private readonly string _value;

		public PropertyTypeInvalidEventArgs(string propertyName, string value)
		{
			_propertyName = propertyName;
			_value = value;
		}

		/// <summary>
		/// The property whose value did not fit.
		/// </summary>
		public string PropertyName
		{
			get { return _propertyName; }
		}

		/// <summary>
		/// The value text that was read.
		/// </summary>
		public string Value
		{
			get { return _value; }
		}
	}

	/// <summary>
	/// Raised when a reference no longer points to an existing object.
	/// </summary>
	public class ReferenceInvalidEventArgs : EventArgs
	{
		protected internal ReferenceInvalidEventArgs()
		{
		}
	}

	/// <summary>
	/// Raised when a reference points to an existing object; carries that object.
	/// </summary>
	public class ReferenceValidEventArgs : EventArgs
	{
		private readonly DesktopObject _resolvedReference;

		protected internal ReferenceValidEventArgs(DesktopObject resolvedReference)
		{
			_resolvedReference = resolvedReference;
		}

		/// <summary>
		/// The object the reference resolved to.
		/// </summary>
		public DesktopObject ResolvedReference
		{
			get { return _resolvedReference; }
		}
	}
}
