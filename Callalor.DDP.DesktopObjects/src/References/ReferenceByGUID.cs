/*
 * Refers to a desktop object by GUID through the global object manager. Prepare looks the GUID up,
 * checks any found object against the owner's ReferencedType, reports it valid and then registers
 * an observer, so later additions or removals under that GUID reach the owner. UnPrepare removes
 * the observer and clears the prepared marker, so the next Prepare repeats the lookup.
 */
using System;
using System.Xml;

using Callalor.DDP.FoundationObjects.GlobalObjects;
using Callalor.DDP.XmlHelper;

namespace Callalor.DDP.DesktopObjects.References
{
	public class ReferenceByGUID : DesktopObjectReferenceInfo, IReferenceByGUIDInfo, IReferenceInfo
	{
		#region members
		private string _guid;
		private string _preparedForGuid;
		private DesktopObject _referenced;
		#endregion
		#region constructor / destructor
		public ReferenceByGUID(XmlReader reader, DesktopObjectReference owner)
			: base(DesktopObjectReferenceStyle.ReferenceByGUID,owner)
		{
			// Parsing and writing back in braced "B" format gives one spelling for comparing with
			// _preparedForGuid and for writing the attribute; a missing or malformed attribute
			// makes the Guid constructor throw FormatException.
			Guid guid = new Guid(DesktopObjectXmlHelper.Instance.ReadStringAttribute("GUID", reader, string.Empty));
			_guid = guid.ToString("B");
		}
		public ReferenceByGUID(string guid, DesktopObjectReference owner)
			: base(DesktopObjectReferenceStyle.ReferenceByGUID,owner)
		{
			Guid guid1 = new Guid(guid);
			_guid = guid1.ToString("B");
		}
		#endregion
		#region objectmodel/interface
		public string GUID
		{
			get
			{
				return _guid;
			}
		}
		string IReferenceByGUIDInfo.GUID
		{
			get
			{
				return _guid;
			}
		}
		public override DesktopObject Resolve()
		{
			if ( _referenced == null )
			{
				HandleResolveForReferencedNull();
			}
			return _referenced;
		}

		public override void UnPrepare()
		{
			GlobalObjectManager.GetInstance().RemoveObserver(GlobalObjectAddedRemovedEventHandler,_guid);
			_preparedForGuid = null;
		}

		public override void Prepare()
		{
			// Already prepared for this GUID: returning here keeps the observer from being
			// registered twice.
			if (_guid != null && _preparedForGuid != null && _guid == _preparedForGuid)
			{
				return;
			}
			// A miss sets _referenced to null; the observer registered below reports the object if
			// it is added later.
			_referenced = GlobalObjectManager.GetInstance().Get(_guid) as DesktopObject;
			if(_referenced!=null)
			{
				// A wrong type throws InvalidOperationException before the owner is notified and
				// before the observer is registered.
				if(!owner.ReferencedType.IsAssignableFrom(_referenced.GetType()))
					throw new InvalidOperationException("Invalid desktop object type assigned. Type required: " + owner.ReferencedType + ". Type assigned: "+ _referenced.GetType());
				owner.OnReferenceValid(_referenced);
			}

			GlobalObjectManager.GetInstance().AddObserver(GlobalObjectAddedRemovedEventHandler,_guid);
			_preparedForGuid = _guid;
			
		}

		#endregion
		#region event handlers
		private void GlobalObjectAddedRemovedEventHandler(object sender, ObjectAddedRemovedArgs e) 
		{
			if ( e.Added )
			{
				// An object added under this GUID gets the same type check as the lookup in
				// Prepare.
				if(!owner.ReferencedType.IsAssignableFrom(e.Object.GetType()))
					throw new InvalidOperationException("Invalid desktop object type assigned. Type required: " + owner.ReferencedType + ". Type assigned: "+ e.Object.GetType());
				
					_referenced = e.Object as DesktopObject;
				owner.OnReferenceValid(_referenced);
				return;
			}
			if (e.Removed)
			{
				owner.OnReferenceInvalid();
			}
		}
		#endregion
		public override void CopyTo(DesktopObjectReferenceInfo destination)
		{
			ReferenceByGUID destinationReference = (ReferenceByGUID)destination;
			// _preparedForGuid is not copied, so the destination keeps its own marker and its next
			// Prepare compares that against the copied GUID.
			destinationReference._guid = _guid;
			destinationReference._referenced = _referenced;
		}

		internal override void AddReferenceElement(XmlWriter xmlWriter)
		{
			if (xmlWriter == null)
				return;

			xmlWriter.WriteStartElement("ReferenceByGUID");
				
			XmlDocumentElementHelperSingleton.Instance.WriteAttribute("GUID", xmlWriter, GUID);

			xmlWriter.WriteEndElement();
		}
	}
}
