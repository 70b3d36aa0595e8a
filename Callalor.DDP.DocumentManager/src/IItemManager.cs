namespace Callalor.DDP.DocumentManager
{
	using Callalor.DDP.DesktopObjects.Actions;

	/// <summary>
	/// Interface for add and create new items to a project.
	/// </summary>
	/// <remarks>
	/// Can be used to Add new, existing and non project document items to the project.
	/// </remarks>
	public interface IItemManager
	{
		/// <summary>
		/// Checks if non-project templates are available
		/// </summary>
		/// <returns>true if non-project templates are available</returns>
		bool AreNonProjecTemplatesAvailable();

		/// <summary>
		/// Asks whether an item of the child template may be added under the parent template.
		/// </summary>
		bool QueryAddChild( string parentTemplateId , string childTemplateId ) ;

		/// <summary>
		/// Returns the description for the given TemplateId.
		/// </summary>
		/// <param name="templateId">The TemplateID to gets the description.</param>
		string GetTemplateDesc( string templateId ) ;
		
		/// <summary>
		/// Asks Project to add a new child item to an existing parent.
		/// </summary>
		/// <param name="openDocument">true to open the document after added, otherwise false.</param>
		/// <param name="copyFile">true to copy the document's file, otherwise false.</param>
		/// <param name="openWith">true to show the open dialog to enter a file name, otherwise false.</param>
		/// <param name="dialogTitle">Gets the dialog title if messcagebox creates new file.</param>
		/// <param name="hwndOwner">Gets the handle of the owner, if file doesn't exist question should show.</param>
		/// <returns>result</returns>
		AddItemResults AddExistingItem( bool openDocument, bool copyFile, bool openWith, string dialogTitle, System.IntPtr hwndOwner );
		/// <summary>
		/// The overloads take either a file name or a configuration object.
		/// </summary>
		AddItemResults AddExistingItem( string fileName, bool openDocument, bool copyFile );
		AddItemResults AddExistingItem( string fileName, string editorID, bool copyFile );
		AddItemResults AddExistingItem(AddExistingItemConfiguration existingItemConfiguration);

		/// <summary>
		/// Asks Project to add a new child item to an existing parent.
		/// </summary>
		/// <param name="openDocument">true to open the document after added, otherwise false.</param>
		/// <returns>result</returns>
		AddItemResults AddNewItem( bool openDocument );
		/// <summary>
		/// Returns OK, Cancel or Failed, so callers can tell a user cancel apart from an error.
		/// </summary>
		AddItemResults AddNewItem( string templateID, bool openDocument );
		AddItemResults AddNewItem( string templateID, string editorID );
		AddItemResults AddNewItem(AddNewItemConfiguration itemConfiguration);


		/// <summary>
		/// Generates a custom Action Group containing the Menu Points for this add new action
		/// </summary>
		/// <returns>Action Group</returns>
		ActionGroup AddNewItemMenuPoints();
		/// <summary>
		/// Gets the count of all available add new items.
		/// </summary>
		int AddNewItemCount { get; }

		/// <summary>
		/// These overloads open or create documents that do not belong to the project.
		/// </summary>
		void OpenNonProjectItem();

		void OpenNonProjectItem( string fileName );

		void OpenNonProjectItem( string fileName, string editorID );

		void CreateNonProjectItem();

		void CreateNonProjectItem( string templateID );

		void CreateNonProjectItem( string templateID, string editorID );
	}
}
