/*
 * Points straight at a DesktopObject instance and follows its lifecycle. Prepare adopts the
 * pending object, hooks Destroyed and tells the owner the reference is valid, at once or, for
 * action-family objects not yet created, once Created fires. Destroyed marks the reference invalid
 * and waits for re-creation; UnPrepare unhooks both events and parks the target as pending again.
 */
using System;
using System.Xml;

using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.UserFriendlyNames;
using Callalor.DDP.XmlHelper;

namespace Callalor.DDP.DesktopObjects.References
{
	public class DirectObjectReference : DesktopObjectReferenceInfo, IDirectObjectReferenceInfo, IReferenceInfo
	{
		#region constructors/destructor
		public DirectObjectReference(DesktopObject referenced, DesktopObjectReference owner)
			: base(DesktopObjectReferenceStyle.DirectObject,owner)
		{
			_objectToBePrepared = referenced;
		}
		#endregion
		#region objectmodel/interface
		// methods
		public override void Prepare()
		{
			// The pending object is taken over on the first Prepare after construction or UnPrepare,
			// so the Destroyed handler is attached once per preparation.
			if (_objectToBePrepared != null)
			{
				referenced = _objectToBePrepared;
				_objectToBePrepared = null;
				referenced.Destroyed += ReferenceDestroyedEventHandler;
			}
			// A repeated Prepare on the prepared target only re-signals validity; with no target
			// both fields are null, so the owner is told it is valid with null.
			if (referenced == _preparedForObject)
			{
				owner.OnReferenceValid(referenced);
				return;
			}
			// Types outside the action family count as ready whether or not IsCreated is set, and
			// _preparedForObject is not recorded for them.
			if (!HandleUncreatedObjects(referenced))
			{
				owner.OnReferenceValid(referenced);
				return;
			}
			if (referenced.IsCreated)
			{
				owner.OnReferenceValid(referenced);
				_preparedForObject = referenced;
				return;
			}
			// Not created yet: the Created handler unhooks itself and runs Prepare again.
			referenced.Created += ReferenceCreatedEventHandler;
		}

		public override void UnPrepare()
		{
			if (referenced != null)
			{
				referenced.Destroyed -= ReferenceDestroyedEventHandler;
				referenced.Created -= ReferenceCreatedEventHandler;
				_objectToBePrepared = referenced;
			}
			_preparedForObject = null;
		}
		/// <summary>
		/// IsSubclassOf is strict, so an object whose exact type is Action, ActionContainer or
		/// ActionGroupItem gets false and is treated as ready.
		/// </summary>
		private static bool HandleUncreatedObjects(object obj)
		{
			if( obj.GetType().IsSubclassOf(typeof(Actions.Action)) )
				return true;
			if( obj.GetType().IsSubclassOf(typeof(ActionContainer)) )
				return true;
			if( obj.GetType().IsSubclassOf(typeof(ActionGroupItem)) )
				return true;
			return false;
		}

		/// <summary>
		/// Follows the same rule as Prepare: action-family objects resolve only once created, and
		/// anything else resolves as soon as it is set.
		/// </summary>
		public override DesktopObject Resolve()
		{
			if ( referenced == null )
			{
				HandleResolveForReferencedNull();
			}
			if ( referenced == null )
			{
				return null;
			}
			if ( !HandleUncreatedObjects(referenced) )
			{
				return referenced;
			}
			if ( referenced.IsCreated )
			{
				return referenced;
			}
			return null;
		}

		public override void CopyTo(DesktopObjectReferenceInfo destination)
		{
			// A destination of another reference style makes this cast throw InvalidCastException.
			DirectObjectReference destinationReference = (DirectObjectReference)destination;
			// The destination's handlers are detached before its target is overwritten; the copied
			// object is left pending, so the destination's next Prepare hooks it.
			destinationReference.UnPrepare();
			destinationReference.referenced = referenced;
			destinationReference._objectToBePrepared = referenced ?? _objectToBePrepared;
		}

		private void ReferenceDestroyedEventHandler(object sender, EventArgs args) 
		{
			owner.OnReferenceInvalid();
			referenced.Created += ReferenceCreatedEventHandler;
		}
		private void ReferenceCreatedEventHandler(object sender, EventArgs args) 
		{
			referenced.Created -= ReferenceCreatedEventHandler;
			Prepare();
		}

		// properties
		public object DirectObject
		{
			get
			{
				return referenced;
			}
		}

		internal override void AddReferenceElement(XmlWriter xmlWriter)
		{
			if (referenced == null)
				return;
			if (referenced.GUID != string.Empty)
			{
				xmlWriter.WriteStartElement("ReferenceByGUID"); // this ensures that "no prefix" is used for element <ReferenceByGUID>
				XmlDocumentElementHelperSingleton.Instance.WriteAttribute("GUID", xmlWriter, referenced.GUID);
				xmlWriter.WriteEndElement();
			}
			else
			{
				xmlWriter.WriteStartElement("LocalReferenceByTypeAndName");
				XmlDocumentElementHelperSingleton.Instance.WriteAttribute("Name", xmlWriter, referenced.Name);
				// The Type attribute is the base type two levels above the runtime type, not the
				// runtime type itself.
				XmlDocumentElementHelperSingleton.Instance.WriteAttribute("Type", xmlWriter, referenced.GetType().BaseType.BaseType.ToString());
				xmlWriter.WriteEndElement();
			}
		}
		#endregion
		#region members
		private DesktopObject _objectToBePrepared;
		private DesktopObject _preparedForObject;
		private DesktopObject referenced;
		#endregion
	}
}
