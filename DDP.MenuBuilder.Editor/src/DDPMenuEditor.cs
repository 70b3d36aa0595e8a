/*
 * Sets up the menu editor's desktop application: the constructor registers XML schemas with the
 * shared configuration service, and DoCreate builds the hosted controls, windows, toolbar and
 * actions. Menu and toolbar commands are forwarded to singleton managers: the project manager, the
 * UI manager and the editor manager. The project manager's created, loaded and closed events flow
 * back into EnableDisableActions, which switches the project-dependent commands on or off as a
 * group. Toggle actions and the property tool window or toolbar update each other through handlers
 * in both directions. Every later lookup goes through ObjectTable by string name, so those names
 * must match the ones given in DoCreate.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Security.Principal;
using System.Security.Permissions;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

using Callalor.DDP.ApplicationBaseClasses;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.ModalFormManager;
using Callalor.DDP.DesktopServices.ToolWindowManager;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.FoundationObjects.Services;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;
#region Overview
///
/// @page Editor Editor Overview
///
/// The Editor is the Top Level controller.
///
/// All UI calls are implemented here and delegated to respective managers.
///
/// e.g: AddCapture UI element calls are delegated to DDPMenuEditorProjectManager.AddReference method.
///
///
/// @section Responsibilities
/// - \b Displays the Application UI
/// - \b Delegates UI commands to respective managers for further processing
///

#endregion


namespace Callalor.DDP.DDPMenuEditor
{
    /// <summary>
    /// Main Menu Editor Application.
    /// </summary>
	/// <remarks>
	/// Main responsibility of this To provide UI and To delegate UI commands to the managers involved in Menu Editor UI.
	/// </remarks>
    public class DDPMenuEditorApplication : ApplicationFoundation
    {
        public DDPMenuEditorApplication() : base("Callalor.DDP.DDPMenuEditor.DDPMenuEditor")
        {
            fixedGUID = "{4FAEB938-C31A-4bdc-B0A5-1A40FCBC3107}";
            // If the configuration service is not registered, schema registration is skipped
            // silently and construction still succeeds.
            IConfigurationFileManager configurationFileManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
            if (null != configurationFileManager)
            {
                XmlSchemaSet xmlWebServiceSchemaSet = configurationFileManager.XmlSchemaSet;
                // The trailing separator lets each file name be appended directly, e.g. a
                // directory "Schemas" gives "Schemas" plus separator plus "DDP.DDPCapture.xsd".
                string schemaFilepath = configurationFileManager.SchemaDirectoryPath + Path.DirectorySeparatorChar;
                // Each Contains check keeps registration idempotent. The schema set belongs to the
                // shared service, so another component or an earlier instance may already have
                // added the namespace.
                if (!xmlWebServiceSchemaSet.Contains("uri://IxdalinCallalor/DDP/configuration/desktop/desktopobjectpool"))
                {
                    xmlWebServiceSchemaSet.Add("uri://IxdalinCallalor/DDP/configuration/desktop/desktopobjectpool", schemaFilepath + "DDP.DesktopObjectPool.xsd");
                }

                if (!xmlWebServiceSchemaSet.Contains("uri://Callalor/DDP/configuration/DDPMenuEditor"))
                {
                    xmlWebServiceSchemaSet.Add("uri://Callalor/DDP/configuration/DDPMenuEditor", schemaFilepath + "DDP.DDPMenuEditor.xsd");
                }
                if (!xmlWebServiceSchemaSet.Contains("uri://Callalor/DDP/configuration/DDPMenuLoader"))
                {
                    xmlWebServiceSchemaSet.Add("uri://Callalor/DDP/configuration/DDPMenuLoader", schemaFilepath + "DDP.DDPMenuLoader.xsd");
                }
                if (!xmlWebServiceSchemaSet.Contains("uri://Callalor/DDP/configuration/DDPCapture"))
                {
                    xmlWebServiceSchemaSet.Add("uri://Callalor/DDP/configuration/DDPCapture", schemaFilepath + "DDP.DDPCapture.xsd");
                }


            }

        }

        #region DoCreate

		/// <summary>
		/// Method Called to Create Editor for the DOS. 
		/// </summary>
        protected override void DoCreate(IDesktopApplicationCreateInfo createInfo)
        {
            #region Create Hosted Controls
            // Create the HostedUserControls.
            HostedUserControlDescription mainEditorDescription = AddHostedUserControlDescription("MainEditorDescription",
                                                              "DDP.MenuBuilder.Editor", "Callalor.DDP.DDPMenuEditor.DDPMenuEditorControl");
            // Each description pairs an assembly name with a full type name; the window that is
            // later bound to it hosts an instance of that control.
            HostedUserControlDescription propertyHostDescription = AddHostedUserControlDescription("PropertyViewerDescription",
                                                              "DDP.MenuBuilder.Editor", "Callalor.DDP.DDPMenuEditor.PropertyViewerControl");

            #endregion Create Hosted Controls

            #region Create Windows
            
           
            // Only the document window is opened here; the property tool window is added and bound
            // but not opened in this method.
            DocumentWindow mainEditorDocumentWindow = AddDocumentWindow("MainEditorDocumentWindow");

            // SetByObject binds the window to the description, which decides the control the
            // window shows.
            mainEditorDocumentWindow.WindowHostedControl.SetByObject(mainEditorDescription);
            mainEditorDocumentWindow.Open();
            ToolWindow propertyViewerToolWindow    =  AddToolWindow("PropertyViewerToolWindow");
            propertyViewerToolWindow.WindowHostedControl.SetByObject(propertyHostDescription);
			// These handlers carry window changes back to PropertyViewerToggleStateAction, so the
			// View menu's check state follows the window when it is hidden or activated.
			propertyViewerToolWindow.ToolWindowHidden   += new ToolWindowHiddenEventHandler(toolWin_ToolWindowHidden);
			propertyViewerToolWindow.ToolWindowActivated += new ToolWindowActivatedEventHandler(toolWin_ToolWindowActivated);

            #endregion Create Windows

            #region Create Toolbar and Actions

            // The name "MenuEditorToolbar" is both the container key used by AddItemToContainer
            // and the key ToolBarStateChangedEventHandler looks up.
            Toolbar menuEditorToolbar = AddToolbar("MenuEditorToolbar");
            menuEditorToolbar.Title.Token = "MenuEditorToolbar";
            // The title token is resolved against assemblyResourceDescription, the same
            // description later handed to DDPMenuEditorManager.
            menuEditorToolbar.Title.ResourceDescription.SetByObject(assemblyResourceDescription);
            // Bar visibility events update the "DDPMenuEditorToolbar" toggle, mirroring the tool
            // window wiring above.
            menuEditorToolbar.BarHidden += new BarHiddenEventHandler(toolbar_BarHidden);
            menuEditorToolbar.BarShown  += new BarShownEventHandler(toolbar_BarShown);

            // Action names are the keys used by AddItemToContainer and by the ObjectTable lookups
            // in EnableDisableActions; a renamed action must be renamed in all of those places.
            CommandAction addCaptureAction = AddCommandAction("AddCaptureAction", new EventHandler(AddCaptureActionClickEventHandler));
            addCaptureAction.IsCustomizable = false;
            CommandAction saveProjectAction = AddCommandAction("SaveProject", new EventHandler(SaveProjectClickEventHandler));
            saveProjectAction.IsCustomizable = false;
            CommandAction loadProjectAction = AddCommandAction("LoadProject", new EventHandler(LoadProjectClickEventHandler));
            loadProjectAction.IsCustomizable = false;
            CommandAction removeCaptureAction = AddCommandAction("RemoveCaptureAction", new EventHandler(RemoveCaptureActionClickEventHandler));
            removeCaptureAction.IsCustomizable = false;
            CommandAction switchViewsAction = AddCommandAction("SwitchViews", new EventHandler(SwitchViewsActionClickEventHandler));
            switchViewsAction.IsCustomizable = false;
            CommandAction closeProjectAction = AddCommandAction("CloseProject", new EventHandler(CloseProjectActionClickEventHandler));
            closeProjectAction.IsCustomizable = false;
            CommandAction newProjectAction = AddCommandAction("NewProject", new EventHandler(NewProjectActionClickEventHandler));
            newProjectAction.IsCustomizable = false;
            CommandAction displayInvalidOverridesAction = AddCommandAction("DisplayInvalidOverrides", new EventHandler(DisplayInvalidOverridesActionClickEventHandler));
            displayInvalidOverridesAction.IsCustomizable = false;
            CommandAction saveProjectAsAction = AddCommandAction("SaveProjectAs", new EventHandler(SaveProjectAsActionClickEventHandler));
            saveProjectAsAction.IsCustomizable = false;
            CommandAction exportLoaderFilesAction = AddCommandAction("ExportLoaderFiles", new EventHandler(ExportLoaderFilesActionClickEventHandler));
            exportLoaderFilesAction.IsCustomizable = false;

            // The toggle starts checked. PropertyViewerWindowStateChangedEventHandler runs on each
            // state change and shows or hides the tool window.
            ToggleStateAction propertyViewerToggleAction = AddToggleStateAction("PropertyViewerToggleStateAction", new EventHandler(PropertyViewerWindowStateChangedEventHandler));
            propertyViewerToggleAction.CurrentState = true;
            propertyViewerToggleAction.IsCustomizable = false;
            // Ctrl+Alt+P flips the property viewer toggle; Ctrl+Alt+T below does the same for the
            // toolbar.
            propertyViewerToggleAction.Key.Key = Keys.P | Keys.Control | Keys.Alt;
            // This toggle is named "DDPMenuEditorToolbar", unlike the toolbar itself
            // ("MenuEditorToolbar"); toolbar_BarShown and toolbar_BarHidden look it up by this
            // name.
            ToggleStateAction toolbarToggleAction = AddToggleStateAction("DDPMenuEditorToolbar", new EventHandler(ToolBarStateChangedEventHandler));
            toolbarToggleAction.CurrentState = true;
            toolbarToggleAction.IsCustomizable = false;
            toolbarToggleAction.Key.Key = Keys.T | Keys.Control | Keys.Alt;

            // The sublists are created before any AddItemToContainer call names them as a
            // container.
            AddActionSubListItem("View");
            AddActionSubListItem("Project");
            AddActionSubListItem("File");

            // The three sublists go on the toolbar first, and the actions are then placed into the
            // sublists.
            AddItemToContainer("File", "MenuEditorToolbar");
            AddItemToContainer("Project", "MenuEditorToolbar");
            AddItemToContainer("View", "MenuEditorToolbar");

            AddItemToContainer("NewProject", "File");
            AddItemToContainer("LoadProject", "File");
            AddItemToContainer("CloseProject", "File");
            AddItemToContainer("SaveProject", "File");
            AddItemToContainer("SaveProjectAs", "File");
            AddItemToContainer("ExportLoaderFiles", "File");

            AddItemToContainer("AddCaptureAction", "Project");
            AddItemToContainer("DisplayInvalidOverrides", "Project");

            AddItemToContainer("SwitchViews", "View");
            AddItemToContainer("PropertyViewerToggleStateAction", "View");
            AddItemToContainer("DDPMenuEditorToolbar", "View");

            // With no project open, only New and Load are usable. The seven actions disabled here
            // are exactly the set EnableDisableActions later switches together.
            loadProjectAction.Enabled = true;
            closeProjectAction.Enabled = false;
            saveProjectAction.Enabled = false;
            saveProjectAsAction.Enabled = false;
            exportLoaderFilesAction.Enabled = false;
            newProjectAction.Enabled = true;
            addCaptureAction.Enabled = false;
            displayInvalidOverridesAction.Enabled = false;
            switchViewsAction.Enabled = false;
            #endregion Create Toolbar and Actions

            // Both values are pushed into the editor manager singleton before any command can run.
            // DisplayInvalidOverridesActionClickEventHandler and DDPMenuEditorCategoryAttribute
            // read AssemblyResourceDescription back from it.
            DDPMenuEditorManager.GetInstance().AssemblyResourceDescription = assemblyResourceDescription;
            DDPMenuEditorManager.GetInstance().DesktopObjectPool = desktopObjectPool;
            // These subscriptions are how project state reaches the UI: the handlers below enable
            // or disable actions on each project event.
            DDPMenuEditorProjectManager.GetInstance().NewProjectCreated += new EventHandler(ProjectManagerNewProjectCreatedEventHandler);
            DDPMenuEditorProjectManager.GetInstance().ProjectClosed     += new EventHandler(ProjectManagerProjectClosedEventHandler);
            DDPMenuEditorProjectManager.GetInstance().ProjectLoaded     += new EventHandler(ProjectManagerProjectLoadedEventHandler);
			
            // Only the empty string is excluded, so a null configuration string still reaches
            // Init.
            if (createInfo.XmlConfiguredInfo != string.Empty)
            {
              
               DDPMenuEditorFrameSlotsManager.GetInstance().Init(createInfo.XmlConfiguredInfo);

            }
		}

		#endregion DoCreate
        #region PropertyViewerWindowStateHandler

        /// <summary>
        /// Handles the PropertyViewerWindowState Action. Enables to Close or Open PropertyViewer window depending upon action state.
        /// </summary>
        private void PropertyViewerWindowStateChangedEventHandler(object sender, EventArgs args)
        {
            // The "as" cast yields null if no object is stored under this name, so the name must
            // match AddToolWindow in DoCreate.
            ToolWindow propertyViewerToolWindow = ObjectTable["PropertyViewerToolWindow"] as ToolWindow;

            // State changes made before the window has been created are ignored, so the window is
            // not touched until it exists.
            if (!propertyViewerToolWindow.IsCreated)
                return;

           
            IToolWindowManager toolWindowManagerService = ServiceManager.GetInstance().QueryService(ToolWindowManagerService.GUID) as IToolWindowManager;
          
            // The sender is cast directly, so this handler is only valid when raised by a
            // ToggleStateAction.
            if (((ToggleStateAction)sender).CurrentState == true)
            {
                // The toggle state drives the window here; toolWin_ToolWindowHidden and
                // toolWin_ToolWindowActivated handle the reverse direction.
                toolWindowManagerService.Activate(propertyViewerToolWindow);
                
            }
            else
            {
                toolWindowManagerService.Hide(propertyViewerToolWindow);
             
            }
        }
        /// <summary>
        /// ToolBarShownStateChanged Toggle state action callback method
        /// </summary>
        private void ToolBarStateChangedEventHandler(object sender, EventArgs args)
        {
            // The lookup uses the toolbar's own name, not the toggle's name
            // "DDPMenuEditorToolbar".
            Toolbar ddpMenuEditorToolbar = ObjectTable["MenuEditorToolbar"] as Toolbar;
            // Visibility simply follows the toggle: a checked toggle shows the toolbar and an
            // unchecked one hides it.
            if (((ToggleStateAction)sender).CurrentState == true)
            {
                ddpMenuEditorToolbar.Visible = true;
            }
            else
            {
                ddpMenuEditorToolbar.Visible = false;

            }
        }


        /// <summary>
        /// DisplayInvalidOverrides Action callback method
        /// </summary>        
        private void DisplayInvalidOverridesActionClickEventHandler(object sender, EventArgs args)
        {

            IConfigurationFileManager configurationFileManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
            // A missing configuration service aborts the command with DDPApplicationException
            // before any file is written.
            if (null == configurationFileManager)
            {
                throw new DDPApplicationException("IConfigurationFileManager not available !");
            }            
            // The report is staged as a file in the user's Personal (My Documents) folder, so the
            // modal form can host it through a URI.
            string personalFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            // The editor manager builds the report as a single string, which is written out as it
            // stands.
            string invalidOverrideInfo = DDPMenuEditorManager.GetInstance().GetInvalidOverrideInfo();
            
            // Passing null for the encoding makes XmlTextWriter use its default UTF-8 encoding.
            XmlTextWriter rawTextWriter = new XmlTextWriter(personalFolderPath + "\\TempOverridesInfo.xml", null);
            rawTextWriter.Formatting = Formatting.Indented;
            // WriteRaw writes the string verbatim with no escaping, so the string's own markup is
            // what the hosted view displays.
            rawTextWriter.WriteRaw(invalidOverrideInfo);
            // The writer is flushed and closed before the URI is built, so the file is complete
            // when the form opens it.
            rawTextWriter.Flush();
            rawTextWriter.Close();
            // The URI description is added to the object pool so that the modal form below can
            // reference it through SetByObject.
            HostedURIDescription hostedURIDescription = desktopObjectPool.NewHostedURIDescription();
            // Building a Uri from an absolute local path gives a file URI pointing at the
            // temporary report.
            hostedURIDescription.URI = new Uri(personalFolderPath + "\\TempOverridesInfo.xml");
            desktopObjectPool.HostedControlDescriptions.Add(hostedURIDescription);
            ModalForm errorFrame   = desktopObjectPool.NewModalForm();
            desktopObjectPool.ModalFormCollection.Add(errorFrame);
                        
                       
            // The title token is resolved through the editor manager's resource description, set
            // in DoCreate.
            errorFrame.Title.Token = "InvalidOverrides";
            errorFrame.Title.ResourceDescription.SetByObject(DDPMenuEditorManager.GetInstance().AssemblyResourceDescription);

            // The dialog is a fixed 500 by 500 size, with only an OK button laid out on the right.
            errorFrame.Size    = new Size(500, 500);
            errorFrame.ModalDialogButtons     = ModalDialogButtons.Ok;
            errorFrame.ModalDialogLayoutStyle = ModalDialogLayoutStyle.Right;

            errorFrame.WindowHostedControl.SetByObject(hostedURIDescription);

            IModalFormManager modalFormManagerService = ServiceManager.GetInstance().QueryService(ModalFormManagerService.GUID) as IModalFormManager;
            // If the modal form service is unavailable, the form is never shown, but the temporary
            // file is still deleted below.
            if (modalFormManagerService != null)
            {
                modalFormManagerService.Show(errorFrame);
            }
            // The temporary file is deleted after Show returns, so it exists only for the duration
            // of the Show call.
            FileInfo tmpFileInfo = new FileInfo(personalFolderPath + "\\TempOverridesInfo.xml");
            tmpFileInfo.Delete();
        }

        /// <summary>
        /// Like the other command handlers below, this forwards straight to a manager singleton and
        /// keeps no state of its own.
        /// </summary>
        private void ExportLoaderFilesActionClickEventHandler(object sender, EventArgs args)
        {            
            DDPMenuEditorProjectManager.GetInstance().ExportDDPLoaderFiles();
        }
        /// <summary>
        /// CloseProject Action callback method
        /// </summary>        
        private void CloseProjectActionClickEventHandler(object sender, EventArgs args)
        {

            // When the project manager raises ProjectClosed,
            // ProjectManagerProjectClosedEventHandler disables the project actions again.
            DDPMenuEditorProjectManager.GetInstance().CloseProject();
       }

        private void NewProjectActionClickEventHandler(object sender, EventArgs args)
        {

            // When the project manager raises NewProjectCreated, the project-dependent actions are
            // enabled.
            DDPMenuEditorProjectManager.GetInstance().NewProject();
        }

        private void AddCaptureActionClickEventHandler(object sender, EventArgs args)
        {

           // Adding a capture is handled by the project manager's AddReference.
           DDPMenuEditorProjectManager.GetInstance().AddReference();

        }

        private void LoadProjectClickEventHandler(object sender, EventArgs args)
        {
           
            // When the project manager raises ProjectLoaded, the same actions are enabled as for a
            // new project.
            DDPMenuEditorProjectManager.GetInstance().LoadProject();

        }

        private void SwitchViewsActionClickEventHandler(object sender, EventArgs args)
        {
            // View switching is the UI manager's concern, not the project manager's.
            DDPMenuEditorUIManager.GetInstance().SwitchViews();
        }

        private void RemoveCaptureActionClickEventHandler(object sender, EventArgs args)
        {

        }

        private void SaveProjectAsActionClickEventHandler(object sender, EventArgs args)
        {

            DDPMenuEditorProjectManager.GetInstance().SaveProjectAs();
        }

        private void SaveProjectClickEventHandler(object sender, EventArgs args)
        {
            // Save and Save As go to separate project manager methods; neither changes action
            // state here.
            DDPMenuEditorProjectManager.GetInstance().SaveProject();
        }
      

		#region DoDestroy

		protected override void DoDestroy(IDesktopApplicationDestroyInfo destroyInfo)
		{
      
		}

		#endregion DoDestroy
       
		private void toolWin_ToolWindowHidden(DesktopObject sender, EventArgs args)
		{
			// When the window is hidden by means other than the toggle, the toggle is unchecked so
			// that the View menu stays in step.
			ToggleStateAction togglePropertyViewerAction = ObjectTable["PropertyViewerToggleStateAction"] as ToggleStateAction;
			togglePropertyViewerAction.CurrentState = false;
		}
        private void toolWin_ToolWindowActivated(DesktopObject sender, EventArgs args)
        {
            // When the window is activated, the toggle is checked again.
            ToggleStateAction togglePropertyViewerAction = ObjectTable["PropertyViewerToggleStateAction"] as ToggleStateAction;
            togglePropertyViewerAction.CurrentState = true;
        }
        private void toolbar_BarShown(DesktopObject sender, EventArgs args)
        {
            // Despite the variable name, this retrieves the toolbar's toggle,
            // "DDPMenuEditorToolbar", not the property viewer's.
            ToggleStateAction togglePropertyViewerAction = ObjectTable["DDPMenuEditorToolbar"] as ToggleStateAction;
            togglePropertyViewerAction.CurrentState = true;
        }
        private void toolbar_BarHidden(DesktopObject sender, EventArgs args)
        {
            ToggleStateAction togglePropertyViewerAction = ObjectTable["DDPMenuEditorToolbar"] as ToggleStateAction;
            togglePropertyViewerAction.CurrentState = false;
        }

        #endregion PropertyViewerWindowStateHandler

        /// <summary>
        /// Created, loaded and closed all reduce to one flag passed to EnableDisableActions.
        /// </summary>
        private void ProjectManagerNewProjectCreatedEventHandler(object sender, EventArgs args)
        {
             EnableDisableActions(true);
        }
        private void ProjectManagerProjectClosedEventHandler(object sender, EventArgs args)
        {
            EnableDisableActions(false);
        }
        private void ProjectManagerProjectLoadedEventHandler(object sender, EventArgs args)
        {
            EnableDisableActions(true);
        }
        /// <summary>
        /// Sets the same seven actions disabled in DoCreate to a single state. NewProject and
        /// LoadProject are never touched, so they stay enabled. Every name must exist in
        /// ObjectTable, or the "as" cast yields null and the next assignment throws a
        /// NullReferenceException.
        /// </summary>
        private void EnableDisableActions(bool enable)
        {
            Action tmpAction = ObjectTable["CloseProject"] as Action;
            tmpAction.Enabled = enable;
            tmpAction = ObjectTable["SaveProject"] as Action;
            tmpAction.Enabled = enable;
            tmpAction = ObjectTable["SaveProjectAs"] as Action;
            tmpAction.Enabled = enable;
            tmpAction = ObjectTable["ExportLoaderFiles"] as Action;
            tmpAction.Enabled = enable;
            tmpAction = ObjectTable["AddCaptureAction"] as Action;
            tmpAction.Enabled = enable;
            tmpAction = ObjectTable["DisplayInvalidOverrides"] as Action;
            tmpAction.Enabled = enable;
            tmpAction = ObjectTable["SwitchViews"] as Action;
            tmpAction.Enabled = enable;

        }
    }
}
