namespace Callalor.DDP.DocumentManager
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Collections.Generic;
	using Callalor.DDP.DesktopObjects;
	
	/// <summary>
	/// Interface for document handling in the Director. Need to derive from FileDocumentBase class.
	/// </summary>
	public interface IDocument
    {
        /// <summary>
        /// Gets and sets the GUID for the document.
        /// </summary>
        string Guid { get;
            // Setting this on DocumentBase raises GuidChanged only when the value differs.
            set; }

        /// <summary>
        /// Gets and sets the GUID for the item of the document (project explorer).
        /// </summary>
		string ItemGuid { get; set; }

        /// <summary>
        /// Gets and sets the title of the document. Title gets used in document bar and title tab.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Gets the template ID which identifies the document type (and other properties).
        /// </summary>
        string TemplateId { get; }

        /// <summary>
        /// Contains infos about editors opened for this document (editor manager internal).
        /// </summary>
        IList OpenEditorsInfo { get; }

        /// <summary>
        /// Flag whether the document is opened multiple
        /// </summary>
		bool AllowMultipleEdit { get; }

        /// <summary>
        /// Event occurs if the document changed internal.
        /// </summary>
        event HasChangedInternEvent HasBeenChangedIntern;
	}

	/// <summary>
	/// Interface with method OnQueryOpen, which is not called by ITabbedMDIDocument internals.
	/// </summary>
	public interface IDocument2 : IDocument
	{
        /// <summary>
        /// This method is called, when the user tries to open the document that was already open.
        /// </summary>
		void OnQueryOpen(CancelEventArgs cancelArgs);

        /// <summary>
        /// List of user objects.
        /// </summary>
        Dictionary<string, object> UserObjectCollection { get; }
	}

	/// <summary>
	/// Interface for events TitleChanged and ItemGuidChanged and GuidChanged
	/// </summary>
	public interface IDocument3 : IDocument2, IDocument
	{
		/// <summary>
		/// DocumentBase raises each of these only when the new value differs from the old one.
		/// </summary>
		event System.EventHandler TitleChanged;
		event System.EventHandler ItemGuidChanged;
		event System.EventHandler GuidChanged;
	}
}
