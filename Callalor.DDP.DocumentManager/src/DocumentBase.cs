namespace Callalor.DDP.DocumentManager
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Collections.Generic;
	using Callalor.DDP.DesktopObjects;

	/// <summary>
	/// Base class for documents opened in the Director.
	/// </summary>
	public abstract class DocumentBase:IDocument3, IDocument2, IDocument
	{
		/// <summary>
		/// The global unique identifier for this document.
		/// </summary>
		private string _guid = string.Empty;

		/// <summary>
		/// The document title shown in the DocumentGroup and DocumentBar Tabs.
		/// </summary>
		private string _documentTitle = string.Empty;
		/// <summary>
		/// Backing delegate for HasBeenChangedIntern, kept protected so derived documents can raise
		/// it directly.
		/// </summary>
		protected HasChangedInternEvent hasBeenChangedIntern;
				
		/// <summary>
		/// The ID for creating the document. There gets a template created with the ID.
		/// </summary>
		private string _templateId = string.Empty;

		/// <summary>
		/// Collection to store the information about the open editors for this document.
		/// </summary>
		private readonly IList _openEditorInfo = new ArrayList();
        
        /// <summary>
        /// Collection of user objects in which every document can hold objects.
        /// </summary>
        protected Dictionary<string, object> _userObjectCollection = new Dictionary<string, object>();
		/// <summary>
		/// Item GUID in the project explorer, kept apart from the document's own Guid.
		/// </summary>
		private string itemGuid = string.Empty;
        
        //end of Fields

        //Properties
        /// <summary>
        /// Returns this document as a string.
        /// </summary>
        /// <remarks>
        /// Returns the title of the document.
        /// </remarks>
        /// <returns>Document as String</returns>
        /// <seealso cref="ToString"/>
        public override string ToString()
        {
            // The title doubles as the display string, so an empty title shows as an empty entry.
            return (_documentTitle);
        }


        /// <summary>
        /// Gets or sets the global unique identifier for this document.
        /// </summary>
        public string Guid 
        {
            get
            {
                return _guid;
            }
            set 
            {
                // Only a real change raises GuidChanged, so setting the same value again fires no
                // event.
                if (_guid != value)
                {
                    _guid = value;
                    OnGuidChanged();
                }
            }
        }

		/// <summary>
		/// Gets or sets the GUID of the item (project explorer).
		/// </summary>
		public string ItemGuid
		{
			get
			{
				return this.itemGuid;
			}
			set 
			{
				// Same rule as Guid: assigning an equal value raises no ItemGuidChanged.
				if (this.itemGuid != value)
				{
					this.itemGuid = value;
					OnItemGuidChanged();
				}
			}
		}

        /// <summary>
        /// Gets or sets the title of this document.
        /// </summary>
        /// <value>Document's title as a string.</value>
        public string Title 
        {
            get
            {
                return _documentTitle;
            }
            set 
            {
                // Same rule again: an unchanged title raises no TitleChanged.
                if (_documentTitle != value)
                {
					_documentTitle = value;
					OnTitleChanged();
                }
            }
        }

        /// <summary>
        /// Gets the templateID which are avliable for this document
        /// </summary>
        public string TemplateId 
        {
			get { return this._templateId; }
			// Public setter, but IDocument exposes only a getter, so it is reachable only through
			// the class.
			set { this._templateId = value; }
        }

        /// <summary>
        /// Gets a list of strings with Information about the opened Editors for this document
        /// </summary>
        public IList OpenEditorsInfo 
        {
            get
            {
                // Returns the live list rather than a copy; changes made by callers go straight
                // into this document.
                return this._openEditorInfo;
            }
        }

		/// <summary>
		/// Defaults to false; override to allow more than one editor on the same document.
		/// </summary>
		public virtual bool AllowMultipleEdit
		{
			get
			{
				return false;
			}
		}
        //end of Properties

		/// <summary>
		/// Event for title changed
		/// </summary>
		public event EventHandler TitleChanged;

		/// <summary>
		/// Event for changing the GUID of the item (project explorer).
		/// </summary>
		public event EventHandler ItemGuidChanged;
		
		/// <summary>
		/// Event for changing the GUID.
		/// </summary>
		public event EventHandler GuidChanged;

		/// <summary>
		/// Explicit accessors forward to the protected delegate, so subclasses can test it and
		/// invoke it.
		/// </summary>
		public event HasChangedInternEvent HasBeenChangedIntern
		{
			add
			{
				this.hasBeenChangedIntern += value;
			}
			remove
			{
				this.hasBeenChangedIntern -= value; 
			}
		}

		/// <summary>
		/// Method gets called when title changed.
		/// </summary>
		protected virtual void OnTitleChanged()
		{
			if (this.TitleChanged != null)
			{
				this.TitleChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Method gets called when guid changed.
		/// </summary>
		protected virtual void OnGuidChanged()
		{
			if (this.GuidChanged != null)
			{
				this.GuidChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Method gets called when item guid changed.
		/// </summary>
		protected virtual void OnItemGuidChanged()
		{
			if (this.ItemGuidChanged != null)
			{
				this.ItemGuidChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raises HasBeenChangedIntern with this document as argument; does nothing when no handler
		/// is attached.
		/// </summary>
		protected virtual void OnHasBeenChangedIntern()
		{
			if (this.hasBeenChangedIntern != null)
			{
				this.hasBeenChangedIntern(this);
			}
		}

		/// <summary>
		/// Allows opening by default; override and set Cancel to true to refuse a repeated open.
		/// </summary>
		protected virtual void OnInternalQueryOpen(CancelEventArgs cancelArgs)
		{
			cancelArgs.Cancel = false;
		}

		/// <summary>
		/// Explicit interface member; routes the call to the overridable hook so subclasses need
		/// not reimplement the interface.
		/// </summary>
		void IDocument2.OnQueryOpen(CancelEventArgs cancelArgs)
		{
			this.OnInternalQueryOpen(cancelArgs);
		}
		
        /// <summary>
        /// This property returns the protected _userObjectCollection field.
        /// </summary>
        public Dictionary<string, object> UserObjectCollection 
        {
            get
            {
                return this._userObjectCollection;
            }
        }
	}
}
