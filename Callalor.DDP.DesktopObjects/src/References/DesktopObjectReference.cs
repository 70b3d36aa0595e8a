/*
 * Holds a reference from one desktop object to another of an assignable type, with the current
 * lookup strategy kept in a single DesktopObjectReferenceInfo. Each Set method swaps that
 * strategy: it raises ReferenceInvalid and unprepares the old one, builds a new one bound to this
 * reference, prepares it when allowed and raises ReferenceSet. If preparation is not allowed yet,
 * PostCreate does it, and PostDestroy undoes it. CopyTo rebuilds the strategy for the copy, and
 * serialization reads and writes it through the reference info's own XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.Events;

namespace Callalor.DDP.DesktopObjects.References
{
    public class DesktopObjectReference : DesktopObject, IDesktopObjectReferenceInfo
    {
        #region DesktopObjectReference (members)
        private bool _disableRefNullTrace = false;
        /// <summary>
        /// Targets must be of this type or derive from it; the constructor fixes it and CopyTo
        /// carries it over.
        /// </summary>
        private Type _referencedType;
        /// <summary>
        /// Null means no reference is set; the typed accessors then return null and nothing is
        /// written.
        /// </summary>
        private DesktopObjectReferenceInfo _referenceInfo;
        #endregion
 
        #region Constructor
        // constructors
        protected DesktopObjectReference(DesktopObject parent, Type type)
            : base(parent)
        {
            _referencedType = type;
        }

        protected DesktopObjectReference(DesktopObject parent, string name, Type type)
            : base(parent, name)
        {
            _referencedType = type;
        }
        #endregion

        #region Public Properties
        // properties
        public Type ReferencedType
        {
            get
            {
                return _referencedType;
            }
        }
        #endregion

        #region ReferenceInfo
        /// <summary>
        /// Exposed to derived typed references, whose accessors return null while this is null and
        /// otherwise cast its Resolve result.
        /// </summary>
        protected internal DesktopObjectReferenceInfo ReferenceInfo
        {
            get
            {
                return _referenceInfo;
            }
        }

        /// <summary>
        /// Prepares the new info immediately once this reference is created; before that,
        /// PostCreate prepares it later. The exception below requires a parent whose type derives
        /// from ResourceItem (IsSubclassOf is false for ResourceItem itself) and which has no
        /// parent of its own.
        /// </summary>
        private void PrepareReferenceInfoFromSetMethod()
        {
            if (this.IsCreated)
            {
                // the reference must be triggered for preparing
                _referenceInfo.Prepare();
            }
            else
            {
                // if the reference is in a ResourceItem which
                // will not be created, then the reference need
                // not to wait for creation of the ResourceItem
                // (or any other of its parents)
                if (Parent != null)
                {
                    if (Parent.GetType().IsSubclassOf(typeof(Callalor.DDP.DesktopObjects.Resources.ResourceItem))
                        && Parent.Parent == null)
                    {
                        _referenceInfo.Prepare();
                    }
                }
            }
        }
        #endregion

        #region Set a reference
        /// <summary>
        /// A null argument clears the reference: ReferenceInvalid is raised only if a reference was
        /// set, while ReferenceSet is raised either way. The type check runs before the old
        /// reference is dropped, so a rejected object leaves the current reference in place.
        /// </summary>
        public void SetByObject(DesktopObject desktopObject)
        {
            if (desktopObject == null)
            {
                if (_referenceInfo != null)
                {
                    // If object was valid before, send an
                    // invalid event so listeners can react
                    OnReferenceInvalid();
                    _referenceInfo.UnPrepare();
                    _referenceInfo = null;
                }
                OnReferenceSet();
                return;
            }

            // IsAssignableFrom accepts ReferencedType itself and any type derived from it.
            if (!_referencedType.IsAssignableFrom(desktopObject.GetType()))
            {
                throw new InvalidOperationException("Invalid desktop object type assigned");
            }

            if (_referenceInfo != null)
            {
                // If object was valid before, send an
                // invalid event so listeners can react
                OnReferenceInvalid();
                _referenceInfo.UnPrepare();
                _referenceInfo = null;
            }
            _referenceInfo = new DirectObjectReference(desktopObject, this);
            PrepareReferenceInfoFromSetMethod();
            OnReferenceSet();
        }

        /// <summary>
        /// This and the remaining Set methods follow SetByObject's swap sequence but perform no
        /// type check of their own before replacing the reference.
        /// </summary>
        public void SetByGUID(string guid)
        {
            if (_referenceInfo != null)
            {
                // If object was valid before, send an
                // invalid event so listeners can react
                OnReferenceInvalid();
                _referenceInfo.UnPrepare();
                _referenceInfo = null;
            }
            _referenceInfo = new ReferenceByGUID(guid, this);
            PrepareReferenceInfoFromSetMethod();
            OnReferenceSet();
        }

        public void SetByUserFriendlyName(string userFriendlyName)
        {
            if (_referenceInfo != null)
            {
                // If object was valid before, send an
                // invalid event so listeners can react
                OnReferenceInvalid();
                _referenceInfo.UnPrepare();
                _referenceInfo = null;
            }
            _referenceInfo = new ReferenceByUserFriendlyName(userFriendlyName, this);
            PrepareReferenceInfoFromSetMethod();
            OnReferenceSet();
        }

        public void SetByLocalAccessPath(string accessPath)
        {
            if (_referenceInfo != null)
            {
                // If object was valid before, send an
                // invalid event so listeners can react
                OnReferenceInvalid();
                _referenceInfo.UnPrepare();
                _referenceInfo = null;
            }
            _referenceInfo = new LocalReferenceByAccessPath(accessPath, this);
            PrepareReferenceInfoFromSetMethod();
            OnReferenceSet();
        }

        public void SetByLocalNameAndType(Type type, string name)
        {
            if (_referenceInfo != null)
            {
                // If object was valid before, send an
                // invalid event so listeners can react
                OnReferenceInvalid();
                _referenceInfo.UnPrepare();
                _referenceInfo = null;
            }
            _referenceInfo = new LocalReferenceByTypeAndName(name, type, this);
            PrepareReferenceInfoFromSetMethod();
            OnReferenceSet();
        }

        /// <summary>
        /// Uses ReferencedType as the type for the name lookup.
        /// </summary>
        public void SetByLocalNameAndType(string name)
        {
            SetByLocalNameAndType(this._referencedType, name);
            OnReferenceSet();
        }

        /// <summary>
        /// Follows the same swap sequence; CopyTo later copies these three values back out through
        /// GUID, Name and ReferencedType.
        /// </summary>
        public void SetByDesktopObjectPoolGUIDAndTypeAndName(string namespaceGuid, string localName, Type type)
        {
            if (_referenceInfo != null)
            {
                // If object was valid before, send an
                // invalid event so listeners can react
                OnReferenceInvalid();
                _referenceInfo.UnPrepare();
                _referenceInfo = null;
            }
            _referenceInfo = new GlobalReferenceByTypeAndName(namespaceGuid,
                localName, type, this);
            PrepareReferenceInfoFromSetMethod();
            OnReferenceSet();
        }

        public void SetByDesktopObjectPoolGUIDAndAccessPath(string namespaceGuid, string accessPath)
        {
            if (_referenceInfo != null)
            {
                // If object was valid before, send an
                // invalid event so listeners can react
                OnReferenceInvalid();
                _referenceInfo.UnPrepare();
                _referenceInfo = null;
            }
            _referenceInfo = new GlobalReferenceByAccessPath(namespaceGuid, accessPath, this);
            PrepareReferenceInfoFromSetMethod();
            OnReferenceSet();
        }
        #endregion

        #region Event Handling
        public event ReferenceValidEventHandler ReferenceValid;
        public event ReferenceInvalidEventHandler ReferenceInvalid;
        /// <summary>
        /// Internal notification raised after every Set call, including one that clears the
        /// reference; unlike ReferenceValid and ReferenceInvalid it carries no object.
        /// </summary>
        internal delegate void ReferenceSetEventHandler(DesktopObjectReference sender, EventArgs args);
        internal event ReferenceSetEventHandler ReferenceSet;

        //events
        internal void OnReferenceValid(DesktopObject referencedObject)
        {
            // trigger the ShouldBePersistent property
            this.NotifyParent(this);

            // Subscribers run only after the parent has been notified.
            if (ReferenceValid != null)
            {
                ReferenceValid(this, new ReferenceValidEventArgs(referencedObject));
            }
        }

        internal void OnReferenceInvalid()
        {
            // trigger the ShouldBePersistent property
            this.NotifyParent(this);

            // Each Set method raises this before the old info is unprepared, so handlers can still
            // read ReferenceInfo.
            if (ReferenceInvalid != null)
            {
                ReferenceInvalid(this, new ReferenceInvalidEventArgs());
            }
        }
        private void OnReferenceSet()
        {
            if (ReferenceSet != null)
            {
                ReferenceSet(this, EventArgs.Empty);
            }        
        }
        #endregion

        #region Serialization
        /// <summary>
        /// The copy gets a fresh reference info of the same concrete class with
        /// destinationReference as its owner, so the two references never share one.
        /// _referenceInfo.CopyTo then transfers any further state, Owner is set again, and the copy
        /// is prepared immediately whatever its own creation state.
        /// </summary>
        protected internal override void CopyTo(DesktopObject destination)
        {
            DesktopObjectReference destinationReference = (DesktopObjectReference)destination;

            destinationReference._referencedType = _referencedType;

            if (_referenceInfo != null)
            {
                DesktopObjectReferenceInfo destinationReferenceInfo = null;
                // Each branch passes on the values that identify the target in that style; for
                // example, a global access-path reference keeps its GUID and AccessPath.
                if (_referenceInfo.GetType() == typeof(ReferenceByGUID))
                {
                    ReferenceByGUID sourceReferenceByGuid = (ReferenceByGUID)_referenceInfo;
                    destinationReferenceInfo = new ReferenceByGUID(sourceReferenceByGuid.GUID, destinationReference);
                }
                if (_referenceInfo.GetType() == typeof(DirectObjectReference))
                {
                    DirectObjectReference sourceDirectObjectReference = (DirectObjectReference)_referenceInfo;
                    destinationReferenceInfo = new DirectObjectReference(sourceDirectObjectReference.DirectObject as DesktopObject, destinationReference);
                }
                if (_referenceInfo.GetType() == typeof(ReferenceByUserFriendlyName))
                {
                    ReferenceByUserFriendlyName sourceReferenceByUserFriendlyName = (ReferenceByUserFriendlyName)_referenceInfo;
                    destinationReferenceInfo = new ReferenceByUserFriendlyName(sourceReferenceByUserFriendlyName.UserFriendlyName, destinationReference);
                }
                if (_referenceInfo.GetType() == typeof(LocalReferenceByAccessPath))
                {
                    LocalReferenceByAccessPath sourceLocalReferenceByAccessPath = (LocalReferenceByAccessPath)_referenceInfo;
                    destinationReferenceInfo = new LocalReferenceByAccessPath(sourceLocalReferenceByAccessPath.LocalAccessPath, destinationReference);
                }
                if (_referenceInfo.GetType() == typeof(LocalReferenceByTypeAndName))
                {
                    LocalReferenceByTypeAndName sourceLocalReferenceByTypeAndName = (LocalReferenceByTypeAndName)_referenceInfo;
                    destinationReferenceInfo = new LocalReferenceByTypeAndName(sourceLocalReferenceByTypeAndName.Name, sourceLocalReferenceByTypeAndName.ReferencedType, destinationReference);
                }
                if (_referenceInfo.GetType() == typeof(GlobalReferenceByAccessPath))
                {
                    GlobalReferenceByAccessPath sourceGlobalReferenceByAccessPath = (GlobalReferenceByAccessPath)_referenceInfo;
                    destinationReferenceInfo = new GlobalReferenceByAccessPath(sourceGlobalReferenceByAccessPath.GUID, sourceGlobalReferenceByAccessPath.AccessPath, destinationReference);
                }
                if (_referenceInfo.GetType() == typeof(GlobalReferenceByTypeAndName))
                {
                    GlobalReferenceByTypeAndName sourceGlobalReferenceByTypeAndName = (GlobalReferenceByTypeAndName)_referenceInfo;
                    destinationReferenceInfo = new GlobalReferenceByTypeAndName(sourceGlobalReferenceByTypeAndName.GUID, sourceGlobalReferenceByTypeAndName.Name, sourceGlobalReferenceByTypeAndName.ReferencedType, destinationReference);
                }

                destinationReference._referenceInfo = destinationReferenceInfo;

                _referenceInfo.CopyTo(destinationReference._referenceInfo);

                destinationReference.ReferenceInfo.Owner = destinationReference;
                destinationReference.ReferenceInfo.Prepare();
            }

            base.CopyTo(destination);
        }

        /// <summary>
        /// The base reads first, then the reference info is read from the same reader; a null
        /// result leaves no reference set. Unlike the Set methods, this raises neither
        /// ReferenceInvalid nor ReferenceSet.
        /// </summary>
        protected internal override void Deserialize(XmlReader reader)
        {
            base.Deserialize(reader);
            _referenceInfo = _xmlHelper.ReadDesktopObjectReferenceInfo(reader, null, this);

            if (_referenceInfo != null)
            {
                PrepareReferenceInfoFromSetMethod();
            }
        }

        /// <summary>
        /// Returns false when no reference is set, so DesktopObjectList.WriteProperties leaves this
        /// reference out entirely.
        /// </summary>
        protected internal override bool HasPropertiesToWrite()
        {
            return (ReferenceInfo != null);
        }

        /// <summary>
        /// The base properties go first; nothing about the reference is written while none is set.
        /// </summary>
        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            // call base
            base.WriteProperties(xmlWriter);

            if (ReferenceInfo == null)
            {
                return;
            }

            // The reference info writes its own XML for whichever lookup style it implements.
            ReferenceInfo.AddReferenceElement(xmlWriter);
        }

        protected internal override String GetXmlElement()
        {
            return "DesktopObjectReference";
        }

        /// <summary>
        /// Undoes the Prepare done in PostCreate or by a Set method; the info object is kept, so a
        /// later PostCreate can prepare it again.
        /// </summary>
        protected internal override void PostDestroy()
        {
            base.PostDestroy();
            if (_referenceInfo != null)
            {
                _referenceInfo.UnPrepare();
            }
        }

        /// <summary>
        /// Preparation deferred by PrepareReferenceInfoFromSetMethod or Deserialize for a reference
        /// not yet created happens here, after the base post-create steps.
        /// </summary>
        protected internal override void PostCreate()
        {
            base.PostCreate();
            if (_referenceInfo != null)
            {
                _referenceInfo.Prepare();
            }
        }
        #endregion

        #region Interface
        DesktopObjectReferenceStyle IDesktopObjectReferenceInfo.ReferenceStyle
        {
            get { return _referenceInfo.ReferenceStyle; }
        }

        IReferenceInfo IDesktopObjectReferenceInfo.ReferenceInfo
        {
            // Casting through object makes the conversion a runtime check.
            get { return (IReferenceInfo)(object)_referenceInfo; }
        }
        #endregion
    }
}
