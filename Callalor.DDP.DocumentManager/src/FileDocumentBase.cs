namespace Callalor.DDP.DocumentManager
{
	using System;
	using Callalor.DDP.DesktopObjects;

	/// <summary>
	/// Base class for file based document.
	/// </summary>
	/// <remarks>
	/// Derives all need interface functions from the IFileDocument2 interface. All other classes derives this class.
	/// </remarks>
	public abstract class FileDocumentBase : DocumentBase, IFileDocument2, IFileDocument, ISaveable, IPrintable
	{
		/// <summary>
		/// The filename of the document
		/// </summary>
		protected string _fileName = string.Empty;

		#region IFileDocument members
		
		/// <summary>
		/// Gets or sets the path of the file. Use the base class to set this members.
		/// </summary>
		string IFileDocument.FileName
		{
			// Explicit interface member, so the file name is reached only through an IFileDocument
			// reference.
			get
			{
				return this._fileName;
			}
			set
			{
				// An equal value raises no DocumentFileNameChanged; any other value, null
				// included, is stored and raised.
				if (this._fileName != value)
				{
					this._fileName = value;
					this.OnDocumentFileNameChanged();
				}
			}
		}
		
		/// <summary>
		/// Writes the document to the file. See IFileDocument.FileName Property.
		/// </summary>
		void IFileDocument.Write()
		{
			// Write and Read forward to virtual hooks whose default bodies do nothing.
			this.OnWrite();
		}

		/// <summary>
		/// Reads the content of a stream and fills the document. See IFileDocument.FileName Property.
		/// </summary>
		void IFileDocument.Read()
		{
			this.OnRead();
		}

		/// <summary>
		/// Occurs when the document changed extern.
		/// </summary>
		public event HasChangedExternEvent HasBeenChangedExtern;

		/// <summary>
		/// Occurs after <see cref="IFileDocument.FileName"/> of the document has changed.
		/// </summary>
		public event EventHandler DocumentFileNameChanged;

		#endregion

		#region ISavable members

		/// <summary>
		/// Subclasses raise this through OnHasBeenChanged when their content changes.
		/// </summary>
		public event HasBeenChanged HasBeenChanged;

        /// <summary>
		/// Checks if the document was changed after open or before.
		/// </summary>
		bool ISaveable.IsDirty()
		{
			// Dirty state comes wholly from the abstract OnIsDirty, so every subclass must report
			// its own.
			return this.OnIsDirty();
		}
		
		/// <summary>
		/// Calls the OnSave function. See OnSave function for detail information.
		/// </summary>
		/// <param name="acceptChanges">Value if the change should be accepted or not.</param>
		/// <returns>Returns true or false if function was successful.</returns>
		bool ISaveable.Save(bool acceptChanges)
		{
			// The result of the subclass OnSave is passed back unchanged to the caller.
			return this.OnSave(acceptChanges);
		}
		#endregion

		/// <summary>
		/// Passes this document to handlers as an ISaveable; does nothing when no handler is
		/// attached.
		/// </summary>
		protected virtual void OnHasBeenChanged()
		{
			if (this.HasBeenChanged != null)
			{
				this.HasBeenChanged(this);
			}
		}
		
		/// <summary>
		/// This method is called when the document's <see cref="IFileDocument.FileName"/> changed.
		/// </summary>
		protected virtual void OnDocumentFileNameChanged()
		{
			if (this.DocumentFileNameChanged != null)
			{
				this.DocumentFileNameChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// This method is called by another app if the file is changed while the file is open.
		/// </summary>
		protected virtual void OnHasBeenChangedExtern()
		{
			if (this.HasBeenChangedExtern != null)
			{
				this.HasBeenChangedExtern(this);
			}
		}

		/// <summary>
		/// Method gets filled in derived classes. The documents window will be written.
		/// </summary>
		protected abstract bool OnSave(bool acceptChanges);

		/// <summary>
		/// Method gets filled in derived classes. Checks whether the document has been changed.
		/// </summary>
		/// <returns>Returns true if the document was changed, otherwise false.</returns>
		protected abstract bool OnIsDirty();

		/// <summary>
		/// Write method called by <see cref="IFileDocument.Write()"/>.
		/// </summary>
		protected virtual void OnWrite()
		{
		}

		/// <summary>
		/// Read method called by <see cref="IFileDocument.Read()"/>.
		/// </summary>
		protected virtual void OnRead()
		{
		}

		/// <summary>
		/// Print, preview and page setup each forward to a virtual method that does nothing unless
		/// overridden.
		/// </summary>
		void IPrintable.OnPrint()
		{
			this.Print();
		}

		void IPrintable.OnPrintPreview()
		{
			this.PrintPreview();
		}


		void IPrintable.OnPageSetup()
		{
			this.PageSetup();
		}	
	
		protected virtual void Print()
		{
		}
		
		protected virtual void PrintPreview()
		{
		}

		protected virtual void PageSetup()
		{
		}
	}
}
