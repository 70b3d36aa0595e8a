namespace Callalor.DDP.DocumentManager
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Can be used to open a user control in the Director.
	/// </summary>
	/// <remarks>
	/// Inherit from this class to open a user control in the Director.
	/// </remarks>
	public abstract class EditorBase: IEditor3, IEditor2, IEditor
	{
		/// <summary>
		/// Editor's current document; when set through IEditor.Document, only a different reference
		/// raises DocumentChanged.
		/// </summary>
		protected IDocument document;
		/// <summary>
		/// Field that subclasses may use; this base class never reads or writes it.
		/// </summary>
		protected bool changed;
		protected string _preTitleText;
		protected string _postTitleText;
		

		/// <summary>
		/// Raised after the editor's document reference has been replaced.
		/// </summary>
		public event EventHandler DocumentChanged;

		public event EventHandler PreTitleTextChanged;
		public event EventHandler PostTitleTextChanged;

		#region Properties
		IDocument IEditor.Document
		{
			get
			{
				return this.document;
			}
			set
			{
				// Assigning the same reference again does not raise DocumentChanged.
				if (this.document != value)
				{
					this.document = value;
					this.OnDocumentChanged();
				}
			}
		}
		/// <summary>
		/// Allows closing by default; override and set Cancel to true to keep the editor open.
		/// </summary>
		public virtual void OnQueryClose(CancelEventArgs cancelArgs)
		{
			cancelArgs.Cancel = false;
		}

		public string PreTitleText
		{
			get { return _preTitleText; }
			set 
			{ 
				// Unlike the document setters, this raises its event on every assignment, even an
				// equal value.
				_preTitleText = value;
				OnPreTitleTextChanged();
			}
		}

		public string PostTitleText
		{
			get { return _postTitleText; }
			set 
			{
				// Raises PostTitleTextChanged even when the value is unchanged.
				_postTitleText = value;
				OnPostTitleTextChanged();
			}
		}
		#endregion

		#region abstract functions

        /// <summary>
        /// Gets called when this editor and his document opens.
        /// </summary>
        public abstract void OnOpen();

        /// <summary>
        /// Gets called when this editor and his document close.
        /// </summary>
        public abstract void OnClose();

        /// <summary>
        /// Gets called when this editor and his document activated.
        /// </summary>
        public abstract void OnActivate();

        /// <summary>
        /// Gets called when this editor and his document deactivates.
        /// </summary>
        public abstract void OnDeactivate();

        /// <summary>
        /// Gets called when the document changed internal.
		/// </summary>
		public abstract void OnChangedIntern();
		/// <summary>
        /// Gets called when the document changed extern.
		/// </summary>
		public abstract void OnChangedExtern();
		#endregion

		#region protected Functions

		protected virtual void OnPreTitleTextChanged()
		{
			if (this.PreTitleTextChanged != null)
			{
				this.PreTitleTextChanged(this, EventArgs.Empty);
			}
		}

		protected virtual void OnPostTitleTextChanged()
		{
			if (this.PostTitleTextChanged != null)
			{
				this.PostTitleTextChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raises the <see cref="DocumentChanged"/> event.
		/// </summary>
		protected virtual void OnDocumentChanged()
		{
			if (this.DocumentChanged != null)
			{
				this.DocumentChanged(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
