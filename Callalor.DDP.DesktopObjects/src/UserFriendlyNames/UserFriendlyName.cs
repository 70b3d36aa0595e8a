using System;
using System.Collections.Generic;
using System.Xml;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.FoundationObjects.GlobalObjects;

namespace Callalor.DDP.DesktopObjects.UserFriendlyNames
{
	/// <summary>
	/// UserFriendlyName is class that maintains a user friendly name for objects that have been stored
	/// in the global namespace.
	/// </summary>
	/// <remarks>
	/// Note: UserFriendlyName objects contain the data that is saved in a
	/// persistent file across instances of the application and can be used upon restarts of the
	/// application.  To that end, GlobalObjects have to be recreated by the corresponding objects (by design)
	/// at startup at which time they will reclaim their UserFriendlyNames.
	/// </remarks>
	public class UserFriendlyName : DesktopObject
	{
		/// <summary>
		/// The value of the link guid.
		/// </summary>
		private string _theGUID = string.Empty;
		/// <summary>
		/// The value of the user friendlyname.
		/// </summary>
		private string _userFriendlyName = string.Empty;

		/// <summary>
		/// Initializes a new instance of <see cref="UserFriendlyName" />
		/// </summary>
		protected internal UserFriendlyName()
		{
		}

		#region Properties
		/// <summary>
		/// The link guid for this userfriendlyname.
		/// </summary>
		public string LinkGUID
		{
			get
			{
				return _theGUID;
			}
			set
			{
				// The observer is moved from the old GUID to the new one before the value is
				// normalized, so it is registered under the raw string the caller passed in.
				GlobalObjectManager.GetInstance().RemoveObserver(new GlobalObjectManager.ObjectAddedRemovedHandler(ObjectAddedRemovedEventHandler), this.LinkGUID);
				_theGUID = value;
				GlobalObjectManager.GetInstance().AddObserver(new GlobalObjectManager.ObjectAddedRemovedHandler(ObjectAddedRemovedEventHandler), this.LinkGUID);
                // This normalizes to the braced "B" form, for example
                // "{xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}". A string that is not a GUID throws
                // FormatException here, after the field and the observer have already been
                // changed.
                _theGUID = new Guid(_theGUID).ToString("B");
				OnLinkGUIDChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// The friendlyname for this UserFriendlyName object.
		/// </summary>
		public string FriendlyName
		{
			get
			{
				return _userFriendlyName;
			}
			set
			{
				_userFriendlyName = value;
				OnFriendlyNameChanged();
				NotifyParent(this);
			}
		}
		#endregion
	
		#region Events
		/// <summary>
		/// Occures when the link guid has changed.
		/// </summary>
		public event System.EventHandler LinkGUIDChanged;
		/// <summary>
		/// Occurs when the user friendlyname has changed.
		/// </summary>
		public event System.EventHandler FriendlyNameChanged;
		/// <summary>
		/// Occurs when the user friendlyname is ready.
		/// </summary>
		public event System.EventHandler UserFriendlyNameReady;
		#endregion

		#region Setter/Getters
		/// <summary>
		/// Sets the userfriendlyname.
		/// </summary>
		protected string SetFriendlyName
		{
			set
			{
				_userFriendlyName = value;
				if (FriendlyNameChanged != null)
				{
					FriendlyNameChanged(this, EventArgs.Empty);
				}
				NotifyParent(this);
			}
		}
		/// <summary>
		/// Sets the linkguid.
		/// </summary>
		protected string SetLinkGUID
		{
			set
			{
				// Unlike LinkGUID, this setter does not normalize the value to the braced form.
				GlobalObjectManager.GetInstance().RemoveObserver(new GlobalObjectManager.ObjectAddedRemovedHandler(ObjectAddedRemovedEventHandler), this.LinkGUID);
				_theGUID = value;
				GlobalObjectManager.GetInstance().AddObserver(new GlobalObjectManager.ObjectAddedRemovedHandler(ObjectAddedRemovedEventHandler), this.LinkGUID);
				if (LinkGUIDChanged != null)
				{
					LinkGUIDChanged(this, EventArgs.Empty);
				}
				NotifyParent(this);
			}
		}
		#endregion
	
		#region Virtual Methods
		/// <summary>
		/// Called when the link guid is changed.
		/// </summary>
		protected virtual void OnLinkGUIDChanged()
		{
			if (LinkGUIDChanged != null)
			{
				LinkGUIDChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called when the friendly name is changed.
		/// </summary>
		protected virtual void OnFriendlyNameChanged()
		{
			if (FriendlyNameChanged != null)
			{
				FriendlyNameChanged(this, EventArgs.Empty);
			}
		}
		#endregion

		/// <summary>
		/// Get the DesktopObject  related with the current object.
		/// </summary>
		/// <returns>DesktopObject that is related with .</returns>
		/// <remarks>
		/// Note: Returns null if the the requested object is not yet available,
		/// if that is the case, the caller objects hould subscribe for event "UserFriendlyNameReady" to get notified
		/// when object becomes available.
		/// </remarks>
		public DesktopObject GetObject()
		{
			GlobalObjectManager gom = GlobalObjectManager.GetInstance();
			object obj = gom.Get(this.LinkGUID);
			// IsSubclassOf is false for the exact DesktopObject type, so only derived types are
			// returned.
			if (obj != null && obj.GetType().IsSubclassOf(typeof(DesktopObject)))
			{
				return (DesktopObject)obj;
			}
			else
			{
				// Each unresolved call adds another observer for the same GUID.
				gom.AddObserver(new GlobalObjectManager.ObjectAddedRemovedHandler(ObjectAddedRemovedEventHandler), this.LinkGUID);
				return null;
			}
		}
		/// <summary>
		/// The observer is removed on the first added or removed notification, so
		/// UserFriendlyNameReady fires at most once per registration. It can also fire when the
		/// object is removed rather than added.
		/// </summary>
		private void ObjectAddedRemovedEventHandler(object sender, ObjectAddedRemovedArgs args)
		{
			GlobalObjectManager.GetInstance().RemoveObserver(new GlobalObjectManager.ObjectAddedRemovedHandler(ObjectAddedRemovedEventHandler), this.LinkGUID);
			if (UserFriendlyNameReady != null)
			{
				UserFriendlyNameReady(this, EventArgs.Empty);
			}
		}
		#region DesktopObject Members for serialization
		/// <summary>
		/// Copies the <see cref="UserFriendlyName"/> into another existing <see cref="UserFriendlyName"/>.
		/// </summary>
		/// <param name="destination">The destination <see cref="UserFriendlyName"/>.</param>
		protected internal override void CopyTo(DesktopObject destination)
		{
			UserFriendlyName UserFriendlyNameDestination = (UserFriendlyName)destination;

			UserFriendlyNameDestination._userFriendlyName = this._userFriendlyName;
			// Only the fields are copied; the destination's observer registration is not changed.
			UserFriendlyNameDestination._theGUID = this._theGUID;
			base.CopyTo(destination);
		}

		/// <summary>
		/// This method reads all of the internal properties from an XML file associated with this <see cref="UserFriendlyName"/>' 
		/// creator.  
		/// </summary>
		/// <param name="reader">Well-formed XML.</param>
		/// <exception cref="DeserializeDesktopObjectException">
		/// If any exception occurs.
		/// </exception>
		protected internal override void Deserialize(XmlReader reader)
		{
			
			// Setting LinkGUID first re-registers the observer and normalizes the GUID; a missing
			// attribute keeps the current value.
			string linkGUID = _xmlHelper.ReadStringAttribute("LinkGUID", reader, this.LinkGUID);
			if (!string.IsNullOrEmpty(linkGUID))
			{
				this.LinkGUID = linkGUID;
			}
			this.FriendlyName = _xmlHelper.ReadStringAttribute("FriendlyName", reader, this.FriendlyName);

			base.Deserialize(reader);
		}

		/// <summary>
		/// Should be overridden by derived classes to write all of the property values that they define to the 
		/// XML writer because they are saved between instances of the application.  
		/// </summary>
		/// <param name="xmlWriter">Well-formed XML.</param>
		protected internal override void WriteProperties(XmlWriter xmlWriter)
		{
			base.WriteProperties(xmlWriter);

			// FriendlyName is written before LinkGUID; the order in which they are read does not
			// depend on this.
			_xmlHelper.WriteAttribute("FriendlyName", xmlWriter, this.FriendlyName);
			_xmlHelper.WriteAttribute("LinkGUID", xmlWriter, this.LinkGUID);

			WriteChildListProperties(xmlWriter);
		}			
		#endregion

		#region IDesktopObjectSerialize Members

		/// <summary>
		/// Returns the xml element of this <see cref="UserFriendlyName"/>
		/// </summary>
		/// <returns>An xml element indicating the type of this object.</returns>
		protected internal override string GetXmlElement()
		{
			return "UserFriendlyName";
		}
		#endregion
	}
}
