namespace Callalor.DDP.DDPUtils
{
using System.Runtime.InteropServices;

using System.Windows.Forms;

using System.Security.Permissions;

using Callalor.DDP.FoundationObjects.Services;


using Callalor.DDP.DesktopServices.HelpFileManager;


	#region DisplayHelp

	///<summary>DisplayHelp provides a static function to display HTML help files.</summary>
	public class DisplayHelp
	{
	  #region ShowHelp

		///<summary>ShowHelp displays a specified HTML help file and navigates to a specified anchor.</summary>
		///<param name="parent">The parent control.</param>
		///<param name="helpFile">The fully qualified path name of the file to display.</param>
		///<param name="key">Optional anchor name to navigate to.</param>
		public static void ShowHelp ( Control parent, string helpFile, string key ) 
		{
			// Get the help service.
			IHelpFileManager helpService = ServiceManager.GetInstance().QueryService ( HelpFileManagerService.GUID ) as IHelpFileManager;
			// The lookup uses an "as" cast, so a null here means either no service is registered
			// under HelpFileManagerService.GUID or the registered one does not implement
			// IHelpFileManager; both cases end in the warning.
			if ( helpService == null ) 
			{
				// Nothing is thrown and nothing is returned to the caller, so a missing service
				// only shows this box and the help request is dropped.
				MessageBox.Show ( "The service to display the help contents is not available!", "Missing Service", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			} // end if
			else 
			{
				// Tell the service to show the help file.
				helpService.ShowHelp( parent, helpFile, key ) ;
			} // end else
		} // ShowHelp


		///<summary>ShowHelp displays a HTML help file and navigates to a specified anchor.</summary>
		///<param name="parent">The parent control.</param>
		///<param name="key">Optional anchor name to navigate to.</param>
		public static void ShowHelp ( Control parent, string key ) 
		{
			// Get the help service.
			IHelpFileManager helpService = ServiceManager.GetInstance().QueryService ( HelpFileManagerService.GUID ) as IHelpFileManager;
			// Same check as the overload above, repeated because the default file name can only be
			// read from the service once it is found.
			if ( helpService == null ) 
			{
				MessageBox.Show ( "The service to display the help contents is not available!", "Missing Service", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			} // end if
			else 
			{
				// Tell the service to show the help file.
				helpService.ShowHelp ( parent, helpService.HelpFileName, key );
			} // end else
		} // ShowHelp

	  #endregion ShowHelp

	} // DisplayHelp

	#endregion DisplayHelp

} // Callalor.DDP.DDPUtils
