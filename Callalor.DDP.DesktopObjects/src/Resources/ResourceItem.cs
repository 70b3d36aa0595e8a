using System;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Resources
{
    /// <summary>
    /// This class represents a single abstract Resource Item for all different types of resources.
    /// </summary>
    [Serializable]
    public abstract class ResourceItem : DesktopObject
    {
        #region Fields

        /// <summary>
        /// True only for items built with the parameterless constructor; such items handle culture
        /// changes themselves.
        /// </summary>
        protected readonly bool _isStandalone = false;
        protected string token = string.Empty;

        /// <summary>
        /// Cached resolved description; null while the reference is invalid or not yet resolved.
        /// </summary>
        protected ResourceDescription resourceDescription;
        protected ResourceDescriptionReference resourceDescriptionReference;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="parent">Parent object</param>
        protected internal ResourceItem(DesktopObject parent)
            : base(parent)
        {
            // Items with a parent subscribe to the reference events in PreCreate, not here.
            this.resourceDescriptionReference = new
                ResourceDescriptionReference(this, "ResourceDescriptionReference");
        }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="parent">Parent instance</param>
        /// <param name="name">Designated name of object</param>
        protected internal ResourceItem(DesktopObject parent, string name)
            : base(parent, name)
        {
            this.resourceDescriptionReference = new
                ResourceDescriptionReference(this, "ResourceDescriptionReference");
        }

        /// <summary>
        /// Constructor for standalone usage of the class. 
        /// Means without attaching a resource description to the resource item.<br></br>
        /// !!! So the resource description has to be set via a property of the generic property editor !!!
        /// </summary>
        protected internal ResourceItem()
        {
            this.resourceDescriptionReference = new
                ResourceDescriptionReference(this, "ResourceDescriptionReference");
            // Standalone items have no parent chain, so the reference handlers are attached
            // immediately.
            this._isStandalone = true;

            resourceDescriptionReference.ReferenceValid +=
                    new ReferenceValidEventHandler(ResourceDescriptionValid);

            resourceDescriptionReference.ReferenceInvalid +=
                new ReferenceInvalidEventHandler(ResourceDescriptionInvalid);
        }
        #endregion

        #region Properties

        /// <summary>
        /// This property returns the token - the name of the resource object.
        /// </summary>
        public string Token
        {
            get { return this.token; }
            set
            {
                // Setting the token retranslates at once, so Text, Image or Icon reflect the new
                // token before TokenChanged fires.
                this.token = value;
                this.RetranslateItem();
                this.OnTokenChanged();
                this.NotifyParent(this);
            }
        }

        /// <summary>
        /// This property gets the reference to resource description.
        /// </summary>
        public ResourceDescriptionReference ResourceDescription
        {
            get { return this.resourceDescriptionReference; }
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Called after a handled translation failure; it currently does nothing.
        /// </summary>
        internal static void LogResourceException(Exception ex)
        {
        }

        /// <summary>
        /// This method raises the token changed event
        /// </summary>
        protected virtual void OnTokenChanged()
        {
            if (this.TokenChanged != null)
            {
                this.TokenChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// This method checks the validity of the resource description reference.
        /// </summary>
        /// <param name="sender">   The sender of the reference valid event. </param>
        /// <param name="args">     The arguments of the reference valid event. </param>
        protected void ResourceDescriptionValid(
            object sender,
            ReferenceValidEventArgs args)
        {
            // Only standalone items listen to the global culture change; attached items get
            // ChangeCulture from the framework.
            if (this._isStandalone)
            {
                GlobalResourceManager.GetInstance().UICultureChanged +=
                    this.CultureChangedEventHandler;
            }

            this.resourceDescription = args.ResolvedReference as ResourceDescription;
            // Throws NullReferenceException if the resolved object is not a ResourceDescription.
            if (!this.resourceDescription.IsCreated)
            {
                // Translation is postponed until the description has finished creating, because it
                // may not be able to translate before that.
                this.resourceDescription.Created +=
                    this.ResourceDescriptionCreated;
            }
            else
            {
                this.RetranslateItem();
            }
        }

        /// <summary>
        /// This method handles resource description reference invalidity.
        /// </summary>
        /// <param name="sender">   The sender of the reference invalid event. </param>
        /// <param name="args">     The arguments of the reference invalid event. </param>
        protected void ResourceDescriptionInvalid(
            object sender,
            ReferenceInvalidEventArgs args)
        {
            if (this._isStandalone)
            {
                GlobalResourceManager.GetInstance().UICultureChanged -=
                    this.CultureChangedEventHandler;
            }

            // Unhook from the previous description so that a later Created event no longer
            // retranslates this item.
            if (this.resourceDescription != null)
            {
                this.resourceDescription.Created -=
                this.ResourceDescriptionCreated;
                this.resourceDescription = null;
            }
            // Clears the translated value so no text, image or icon from the removed description
            // remains.
            this.ResetItem();
        }

        /// <summary>
        /// This method is called when the resource description has been created.
        /// </summary>
        /// <param name="sender">   The sender of the created event. </param>
        /// <param name="args">     The arguments of the created event. </param>
        private void ResourceDescriptionCreated(object sender, EventArgs args)
        {
            this.RetranslateItem();
        }

        /// <summary>
        /// This method retranslates the token to a displayable language dependent value.
        /// </summary>
        protected virtual void RetranslateItem()
        {
            //DefaultMethod
        }

        protected virtual void CultureChangedEventHandler(
         object sender,
         UICultureChangedEventArgs args)
        {
            this.RetranslateItem();
        }
        #endregion

        #region DesktopObject override methods

        /// <summary>
        /// This method by the framework according to the state machine of
        /// desktop objects and must not be called in user code.
        /// </summary>
        protected override void OnObjectCreated()
        {
            base.OnObjectCreated();
            // Translation runs after creation because RetranslateItem returns early for
            // non-standalone items until IsCreated is true.
            this.RetranslateItem();
        }

        /// <summary>
        /// This method copies all member fields from
        /// an object instance to another object instance of same type.
        /// </summary>
        /// <param name="destination">
        ///     Instance to copy data to
        /// </param>
        protected internal override void CopyTo(DesktopObject destination)
        {
            ResourceItem theDestinationObject = (ResourceItem)destination;
            // Only the token is copied; the resolved description is rebuilt through the reference
            // after copying.
            theDestinationObject.token = this.token;

            base.CopyTo(destination);
        }

        /// <summary>
        /// Called by the framework when the culture changes, for items that are not standalone.
        /// </summary>
        protected internal override void ChangeCulture()
        {
            this.RetranslateItem();
        }

        protected internal override void PreCreate()
        {
            base.PreCreate();

            if (!this._isStandalone)
            {
                // With no description set, the pool's default description is copied into the
                // reference, so attached items always get one if a pool exists.
                if (this.resourceDescriptionReference.ReferenceInfo == null)
                {
                    DesktopObjectPools.DesktopObjectPool theDesktopObjectPool =
                        this.AttachedDesktopObjectPool;
                    if (theDesktopObjectPool != null)
                    {
                        theDesktopObjectPool.DefaultResourceDescription.CopyTo
                            (this.resourceDescriptionReference, false);
                    }
                }

                // Handlers are attached after the default is set, so that setting the default
                // raises no events here.
                resourceDescriptionReference.ReferenceValid +=
                    new ReferenceValidEventHandler(ResourceDescriptionValid);

                resourceDescriptionReference.ReferenceInvalid +=
                    new ReferenceInvalidEventHandler(ResourceDescriptionInvalid);
            }
        }

        protected internal override void PostDestroy()
        {
            base.PostDestroy();

            // Removing a newly created delegate still works, because delegate equality compares
            // the target and method.
            this.resourceDescriptionReference.ReferenceValid -=
                new ReferenceValidEventHandler(ResourceDescriptionValid);

            this.resourceDescriptionReference.ReferenceInvalid -=
                new ReferenceInvalidEventHandler(ResourceDescriptionInvalid);

            if (this.resourceDescription != null)
            {
                this.resourceDescription.Created -=
                    this.ResourceDescriptionCreated;
            }

            if (this._isStandalone)
            {
                GlobalResourceManager.GetInstance().UICultureChanged -=
                    this.CultureChangedEventHandler;
            }
        }

        #endregion

        #region ResourceItem methods

        /// <summary>
        /// This method is invoke, if the resource item is to be reseted.
        /// </summary>
        protected virtual void ResetItem()
        {
            //DefaultMethod
        }

        /// <summary>
        /// This method is called, when the resource item has been changed.
        /// </summary>
        public virtual void OnResourceItemChanged()
        {
            // The parent is notified before ResourceItemChanged subscribers run.
            this.NotifyParent(this);
            if (this.ResourceItemChanged != null)
            {
                this.ResourceItemChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// This event is raised, when the token has been changed.
        /// </summary>
        [field: NonSerialized()]
        public event EventHandler TokenChanged;

        /// <summary>
        /// This event is raised, when the resource item has been changed.
        /// </summary>
        [field: NonSerialized()]
        public event ResourceItemChangedEventHandler ResourceItemChanged;

        #endregion
    }
}
