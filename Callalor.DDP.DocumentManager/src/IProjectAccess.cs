namespace Callalor.DDP.DocumentManager
{
	using System;
	using System.Xml;
	using System.Windows.Forms;
	using System.Collections.Generic;

	using Callalor.DDP.DesktopObjects.Actions;

	/// <summary>
	/// Interface for accessing project data.
	/// </summary>
	public interface IProjectAccess
	{
		/// <summary>
		/// Gets the document for item on selected TreeNode.
		/// </summary>
		/// <param name="itemId">The ItemGuid.</param>
		/// <returns>Documen integerface for the item.</returns>
		IDocument GetDocumentForItem(string itemId);

        /// <summary>
        /// Raises the LoadDocumentWindowsLayout event
        /// </summary>
        void RaiseLoadDocumentWindowsLayoutEvent();
		
		/// <summary>
		/// Write Property
		/// </summary>
		bool DesktopStarted 
		{
			// Write-only property: implementations get the started state but cannot be asked for
			// it.
			set;
		}

		/// <summary>
		/// Get the LastOpenedEditorData Xml for all Documents
		/// </summary>
		string GetLastOpenedEditorsData();
		
		/// <summary>
		/// Adds A Handler for GlobalActionManagerGlobalActionComponent created Event.
		/// </summary>
		void AddEventHandler();

        /// <summary>
        /// Checks if functionality of Add new Item is available in project explorer.
        /// </summary>
        /// <param name="parentItem">The parent item.</param>
        /// <returns>The <see cref="AddProjectItemFunctionalityReason">reason</see>.</returns>
        AddProjectItemFunctionalityReason CanAddNewItemToProject(object parentItem);

		/// <summary>
		/// Adds a new item to project.
		/// </summary>
		/// <param name="toolClassification">ToolClassification for creating new item.</param>
		/// <param name="toolIdentification">ToolIdentification for creating new item.</param>
		/// <param name="initialAttributes">InitialAttributes for creating new item. May be null.</param>
		/// <param name="templateUserData"></param>
		/// <param name="parentObject">Parent object which is the target in project explorer</param>
		/// <returns></returns>
        bool AddNewItem(string toolClassification, string toolIdentification, XmlDocument initialAttributes, Dictionary<string, string> templateUserData, object parentObject);

        /// <summary>
        /// Selects the new added Item.
        /// </summary>
		void SelectNewItem();
		
		/// <summary>
        /// Gets the templateId of an item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>Template Id as <see cref="System.String"/> of the item.</returns>
		string GetTemplateIdOfItem(object item);

		/// <summary>
        /// Checks if the item must be QueryAdd'ed.
		/// </summary>
		/// <param name="item">The item.</param>
        /// <returns>true, if the item must be QueryAdd'ed; otherwise, false.</returns>
		bool MustQueryAddChildForItem(object item);

		/// <summary>
        /// Queries add child to an item.
		/// </summary>
		/// <param name="queryData">The query data.</param>
		/// <param name="item">The item.</param>
        /// <returns>true, if QueryAddChild returns true; otherwise, false.</returns>
		bool QueryAddChildToItem(string queryData, object item);

		/// <summary>
		/// Gets the Document which contains the new Item.
		/// </summary>
		/// <returns>The document.</returns>
		IDocument GetDocumentOfNewItem();

		/// <summary>
		/// Gets the Project Folder
		/// </summary>
		/// <returns>The Project Folder as <see cref="System.String"/>.</returns>
		string GetProjectDirectory();

		/// <summary>
        /// Initializes the new item.
		/// </summary>
		void InitializeNewItem();

		/// <summary>
        /// Saves as opened items.
		/// </summary>
		/// <param name="itemsXml">The items XML.</param>
		void SaveAsOpenedItems(string itemsXml);

		/// <summary>
		/// Gets the selected item GUID.
		/// </summary>
		/// <returns>The selected item as <see cref="System.Guid"/>.</returns>
		Guid GetSelectedItemGUID();

		/// <summary>
		/// Gets the new item GUID.
		/// </summary>
		/// <returns>The new item as <see cref="System.Guid"/>.</returns>
		Guid GetNewItemGUID();

        /// <summary>
        /// Creates a new temporary item which isn't stored in project.
        /// </summary>
		/// <param name="toolClassification">The tool classification.</param>
		/// <param name="toolIdentification">The tool identification.</param>
		/// <param name="initialAttributes">The initial attributes.</param>
		/// <param name="templateUserData">The user Data </param>
		/// <returns>The created item as <see cref="Callalor.DDP.DocumentManager.IDocument"/>.</returns>
		IDocument CreateNewTempItem(string toolClassification, string toolIdentification, XmlDocument initialAttributes, Dictionary<string, string> templateUserData);

        /// <summary>
        /// Creates the non project item.
        /// </summary>
        /// <param name="toolClassification">The tool classification.</param>
        /// <param name="toolIdentification">The tool identification.</param>
		/// <param name="initialAttributes">The initial attributes.</param>
		/// <param name="templateUserData">The user data</param>
		/// <returns>The created item as <see cref="Callalor.DDP.DocumentManager.IDocument"/>.</returns>
		IDocument CreateNonProjectItem(string toolClassification, string toolIdentification, XmlDocument initialAttributes, Dictionary<string, string> templateUserData);

        /// <summary>
        /// Removes the file data form the project, created for a non project item. See <see cref="CreateNonProjectItem"/>.
        /// </summary>
		/// <param name="itemGuid">The item GUID.</param>
        /// <returns>true, if was successful; otherwise, false.</returns>
		bool RemoveNonProjectItemData(string itemGuid);

        /// <summary>
        /// Determines whether the given itemId is a project item.
        /// </summary>
		/// <param name="itemID">The item I.</param>
        /// <returns>
        /// 	<c>true</c> if [is project item] [the specified item ID]; otherwise, <c>false</c>.
        /// </returns>
		bool IsProjectItem(string itemID);

        /// <summary>
        /// Determines whether the [is project loaded].
		/// </summary>
        /// <returns><c>true</c> if [is project loaded]; otherwise, <c>false</c>.</returns>
		bool IsProjectLoaded();

		/// <summary>
		/// Determines whether the project contains a file with the same filename.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="document">The document for this file.</param>
		/// <param name="foundDocument">The found document.</param>
        /// <returns>true, if [is in project] [the specified file name]; otherwise, false.</returns>
		bool ProjectContainsFileName(string fileName, IFileDocument document, out IFileDocument foundDocument);

        /// <summary>
        /// Opens document and sets all document data.
		/// </summary>
		/// <param name="document">The document.</param>
        /// <returns>true, if OpenedWihResult OK for this document; otherwise, false.</returns>
		bool OpenDocumentForNewCreatedItem(IDocument document);
    
        /// <summary>
        /// Gives the possibility to change possible ParentableTemplateIDs list.
        /// </summary>
        /// <param name="templateList">List of possible parentable templates.</param>
        /// <param name="parentItem">The parent item.</param>
        /// <example>Adds ProjectRootTemplateID in disposable case.</example>
        void ValidateTemplateList(ref List<string> templateList, object parentItem);

		/// <summary>
		/// Occurs when the project is open.
		/// </summary>
		event AfterProjectOpened AfterProjectOpened;

		/// <summary>
		/// Occurs before a project gets closed.
		/// </summary>
		event BeforeProjectClosed BeforeProjectClosed;

		/// <summary>
		/// Occurs after the project is saved.
		/// </summary>
		event BeforeProjectSaved BeforeProjectSaved;
		
		/// <summary>
		/// Occurs when the project loads windows layout.
		/// </summary>
		event System.EventHandler LoadDocumentWindowsLayout;
		
		/// <summary>
		/// Occurs when the project saves windows layout.
		/// </summary>
		event System.EventHandler SaveDocumentWindowsLayout; 

		/// <summary>
		/// Occurs when the layout is loaded.
		/// </summary>
		event System.EventHandler AfterLayoutLoaded;
	}
	
	/// <summary>
	/// Reasons for possible disable of the add project item functionality.
	/// </summary>
	public enum AddProjectItemFunctionalityReason
	{
		/// <summary>
		/// Functionality media canAdd.
		/// </summary>
		CanAdd,		
		/// <summary>
		/// Functionality media projectExplorerServiceMissing.
		/// </summary>
		ProjectExplorerServiceMissing,
		/// <summary>
		/// Functionality media noSelectedItem.
		/// </summary>
		NoSelectedItem,
		/// <summary>
		/// Functionality media projectNotOpened.
		/// </summary>
		ProjectNotOpened,
		/// <summary>
		/// Functionality media nodeDoesNotSupportFunctionality.
		/// </summary>
		NodeDoesNotSupportFunctionality
	}
}
