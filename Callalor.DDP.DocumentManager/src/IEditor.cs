namespace Callalor.DDP.DocumentManager
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Base interface for editor. Use EditorBase (IUCtrlEditor2 Interface) for documents opened in the Director or an IBase object.
	/// </summary>
	/// <remarks>
	/// Use EditorBase (IUCtrlEditor2 Interface) for documents opened in the Director or an IBase object.
	/// </remarks>
	public interface IEditor
	{
		/// <summary>
		/// Document to edit by this editor instance (multiple editors can edit the same document). 
		/// Getter gets called by UI thread only (GUI inits mostly).
		/// </summary>
		IDocument Document { get; set;}
		
		/// <summary>
		/// Method is called, when the document gets opened the first time
		/// </summary>
		void OnOpen();

		/// <summary>
		/// Method is called, when the document gets closed
		/// </summary>
		void OnClose();

		/// <summary>
		/// Method is called, when the document gets activated
		/// </summary>
		void OnActivate();

		/// <summary>
		/// Method is called, when the document gets deactivated
		/// </summary>
		void OnDeactivate();

		/// <summary>
		/// Method is called, when the document has been changed internally
		/// </summary>
		void OnChangedIntern();

		/// <summary>
		/// Method is called, when the document has been changed extern while the document is open
		/// </summary>
		void OnChangedExtern();

		/// <summary>
		/// Method is called when a document is going to close
		/// </summary>
		/// <param name="cancelArgs"></param>
		void OnQueryClose(CancelEventArgs cancelArgs);
	}

	/// <summary>
	/// Base interface for editor with DocumentChanged event.
	/// </summary>
	public interface IEditor2 : IEditor
	{
		/// <summary>
		/// Event for DocumentChanged
		/// </summary>
		event System.EventHandler DocumentChanged;
	}

	/// <summary>
	/// Base interface for editor with events related to pretext and posttext 
	/// </summary>
	public interface IEditor3 : IEditor2, IEditor
	{
		/// <summary>
		/// EditorBase raises the matching change event on every set, even when the value is
		/// unchanged.
		/// </summary>
		string PreTitleText { get; set; }
		string PostTitleText { get; set; }
		event System.EventHandler PreTitleTextChanged;
		event System.EventHandler PostTitleTextChanged;
	}
}
