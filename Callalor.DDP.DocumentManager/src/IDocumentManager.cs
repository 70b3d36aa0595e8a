namespace Callalor.DDP.DocumentManager
{
	using Callalor.DDP.DesktopObjects;
	using Callalor.DDP.DesktopObjects.Contexts;

    /// <summary>
    /// Interface for internal document manager functions.
    /// </summary>
	public interface IDocumentManager
	{
        /// <summary>
        /// Opens the document in document manager. 
        /// </summary>
        /// <param name="document">Document to open.</param>
        void OpenDocument(IDocument document);
        
        /// <summary>
        /// Opens the document in document manager. 
        /// </summary>
        /// <remarks>
        /// The template id gets read out of the document class, with <see cref="Callalor.DDP.DocumentManager.IDocumentManager.OpenDocument(Callalor.DDP.DocumentManager.IDocument, System.Object)"/> will create a template if the template isn't present.<br/>
        /// The editorID to use gets searched inside the <see cref="Callalor.DDP.DesktopObjects.ConfigurationCache.DesigntimeConfigurationCache"/>. See "Templates" section for ID "ID:DocumentTemplateID". All found editors for this ID will be opened in a new view.<br/>
        /// Will close the opened views before (if already open) and open all views.
        /// </remarks>
        /// <param name="document">Document to open.</param>
        /// <param name="userEditorData"><see cref="Callalor.DDP.DocumentManager.IEditor">IEditor</see> specific data.</param>
        void OpenDocument(IDocument document, object userEditorData);
        
        /// <summary>
        /// Opens the document in document manager. 
        /// </summary>
        /// <remarks>
        /// The template id gets read out of the document class, with <see cref="OpenDocument(IDocument)"/> will create a template if the template isn't present.<br/>
        /// The ExtendClassActive flag are checked in the <see cref="Callalor.DDP.DesktopObjects.ConfigurationCache.DesigntimeConfigurationCache"/>. If this flag is active, the editorID from <see cref="IEditor.Document">document.TemplateID</see> is one in the array. Otherwise the editorID is written in the array.<br/>
        /// Will close the opened editors before (if already open) and open all editors.
        /// </remarks>
        /// <param name="document">Document to open.</param>
        /// <param name="editorID">EditorID to setup of the window.</param>
        void OpenDocument(IDocument document, string editorID);
        
        /// <summary>
        /// Opens the document in document manager. 
        /// </summary>
        /// <remarks>
        /// The template id gets read out of the document class, with <see cref="OpenDocument(IDocument)"/> will create a template if the template isn't present.<br/>
        /// The ExtendClassActive flag are checked in the <see cref="Callalor.DDP.DesktopObjects.ConfigurationCache.DesigntimeConfigurationCache"/>. If this flag is active, the editorID from <see cref="IEditor.Document">document.TemplateID</see> is one in the array. Otherwise the editorID is written in the array.<br/>
        /// Will close the opened editors before (if already open) and open all editors.
        /// </remarks>
        /// <param name="document">Document to open.</param>
        /// <param name="editorID">EditorID to setup of the window.</param>
        /// <param name="userEditorData"><see cref="Callalor.DDP.DocumentManager.IEditor">IEditor</see> specific data.</param>
        void OpenDocument(IDocument document, string editorID, object userEditorData);

        /// <summary>
        /// Closes a given document.
        /// </summary>
        /// <remarks>
        /// OnQueryClose() is called before closing the document and its document bar or tabbed document group editor.<br/>
        /// Asks a user question for saving data if the document has changed. See <see cref="Callalor.DDP.DocumentManager.ISaveable">ISaveable.IsDirty()</see> interface.
        /// </remarks>
        /// <param name="document">Document to close.</param>
        /// <returns>True if document closed</returns>
        bool CloseDocument(IDocument document);

		/// <summary>
		/// Closes one editor view of the document, chosen by editorID and the user editor data.
		/// </summary>
		bool CloseView(IDocument document, string editorID, object userEditorData);

        /// <summary>
        /// Save as function called on right click on the editors title with Save As... function.
        /// </summary>
        /// <remarks>
        /// Calls <see cref="Callalor.DDP.DocumentManager.ISaveable.Save(bool)">ISaveable.Save(bool)</see> and notifies the editors about the changed document.
        /// </remarks>
		/// <param name="document">Document to save.</param>
		/// <param name="fileName">File name</param>
		/// <returns>Function is success</returns>
		bool SaveDocumentAs(IDocument document, string fileName);

        /// <summary>
        /// Saves the active document through the document manager.
        /// </summary>
		void SaveActiveDocument();

        /// <summary>
        /// Saves all open documents through the document manager.
        /// </summary>
		void SaveAll();

        /// <summary>
        /// Print the active document through the document manager.
        /// </summary>
		void PrintActiveDocument();

		/// <summary>
		/// Prints all document
		/// </summary>
		void PrintAll();

        /// <summary>
        /// Closes all open editors.
        /// </summary>
        /// <returns>All documents closed</returns>
		bool CloseAll();

        /// <summary>
        /// Checks if the given name is part of the Document Managers windows
        /// </summary>
        /// <param name="windowName">Name of the Window</param>
        /// <returns>True if the window is one of them</returns>
		bool IsDocumentManagerWindow(string windowName);
		/// <summary>
		/// Adds the context to the collection of registered contexts when the editor 
		/// is opened (window becomes active). 
		/// </summary>
		/// <param name="editorID">The editor id on which activation the context sould be added.</param>
		/// <param name="context">The context to add.</param>
		void RegisterKeyStrokeContext(string editorID, KeyStrokeContext context);
        
        /// <summary>
        /// Removes the context from the collection of registered contexts.
        /// </summary>
        /// <param name="editorID">The editor id on which deactivation the context sould be added.</param>
        void UnregisterKeyStrokeContext(string editorID);
	}
}
