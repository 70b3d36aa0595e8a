/*
 * Manages the editor's project lifecycle: adding and removing application references, and
 * creating, saving, loading, closing and exporting projects. The shared state is `_references`,
 * which maps each application wrapper to the XML text it was built from, plus the file name and a
 * flag for unsaved reference changes. The other editor managers are reached through their
 * `GetInstance` calls. Saving writes one ProjectInfo document with References, Overrides and
 * MenuDefinition sections. Loading reads those sections back in a fixed order. `LoadProject` and
 * `NewProject` both run `CloseProject` first, and that call can prompt the user and cancel the
 * whole operation.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using System.IO;
using System.Collections;
using System.Reflection;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.GlobalObjects;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPMenuEditorProjectManager
	{
		#region Fields

        /// <summary>
        /// The four dialog texts are created in the constructor from the editor manager's assembly
        /// resource description, so that manager is queried whenever this one is built.
        /// </summary>
        readonly ResourceString _saveProjectMessage;
        readonly ResourceString _writeProtectedQuestion;
        readonly ResourceString _projectDialogFileFilter;
        readonly ResourceString _saveProjectCaption;

		/// <summary>
		/// Tracks changes to the reference list only; the wrappers keep their own dirty state, and
		/// `CloseProject` checks both before it asks to save.
		/// </summary>
		private bool _needsSave = false;
	  	/// <summary>
	  	/// Keys are `DDPDesktopApplicationWrapper` objects and values are the OuterXml string each
	  	/// was initialised from. `SaveProject` and `GetExtraMenuInformation` iterate it, and
	  	/// Hashtable does not guarantee insertion order.
	  	/// </summary>
	  	readonly Hashtable _references = new Hashtable();
		/// <summary>
		/// Empty means no file has been chosen yet, so the next `SaveProject` shows a save dialog.
		/// </summary>
		private string _currentFileName = string.Empty;

		#endregion

        #region ServiceCreationManager

        private static readonly ServicesCreationManager<DDPMenuEditorProjectManager> _serviceCreationManager = new ServicesCreationManager<DDPMenuEditorProjectManager>();

        #endregion

        #region Events

        public event EventHandler ProjectClosed;
        public event EventHandler NewProjectCreated;
        public event EventHandler ProjectLoaded;

        #endregion

		#region Constructors
		public DDPMenuEditorProjectManager()
		{
            _saveProjectMessage = DDPMenuEditorManager.GetInstance().AssemblyResourceDescription.CreateString("SaveProjectMessage");
            _saveProjectCaption = DDPMenuEditorManager.GetInstance().AssemblyResourceDescription.CreateString("SaveProjectCaption");
            _writeProtectedQuestion = DDPMenuEditorManager.GetInstance().AssemblyResourceDescription.CreateString("SaveWriteProtectedQuestion");
            _projectDialogFileFilter = DDPMenuEditorManager.GetInstance().AssemblyResourceDescription.CreateString("ProjectDialogFileFilter");
        }
		#endregion

        /// <summary>
        /// Returns the instance held by the static creation manager.
        /// </summary>
        public static DDPMenuEditorProjectManager GetInstance()
        {
            return _serviceCreationManager.GetServiceInstance();
        }

		/// <summary>
		/// Throws `DDPApplicationException` when the configuration file manager service is not
		/// registered. Otherwise it shows an open dialog with a fixed filter, and a cancelled
		/// dialog leaves FileName empty so nothing is added.
		/// </summary>
		public void AddReference()
		{
			IConfigurationFileManager configurationFileManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
			if (configurationFileManager == null)
			{
				throw new DDPApplicationException("IConfigurationFileManager not available !");
			}
			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.Filter = "DDPCapture Files (*.xml)|*.xml";
			fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			fileDialog.RestoreDirectory = true;
			fileDialog.ShowDialog();
			if (fileDialog.FileName != string.Empty)
			{
				AddReference(fileDialog.FileName);
			}
		}

		/// <summary>
		/// Removes only the map entry and marks the project for saving; the wrapper collection and
		/// tree nodes are left as they are. Removing a wrapper that is not a key does nothing.
		/// </summary>
		public void RemoveReference(DDPDesktopApplicationWrapper wrapper)
		{
			_references.Remove(wrapper);
			_needsSave = true;
		}

		/// <summary>
		/// Loads a reference file and builds an application wrapper for it. If a wrapper already
		/// exists for the same reference XML, that wrapper is destroyed and replaced. The version
		/// manager then compares the replaced pools with the new ones and highlights missing pools.
		/// The applications tree redraw is switched off for the whole operation.
		/// </summary>
		private void AddReference(string fileName)
		{
			WrapperCollection wrapperColl = DDPMenuEditorManager.GetInstance().Wrappers;
			
			// load reference
			XmlDocument reference = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the file are not fetched.
			reference.XmlResolver = null;
			reference.Load(fileName);
			
			// check if a reference with this name alreay exists
			DDPWrapper dup = DDPMenuEditorManager.GetInstance().GetWrapperForReference(reference.OuterXml);
            // Redraw stays off until the end of the method, so destroying and rebuilding nodes
            // does not repaint the tree step by step.
            DDPMenuEditorUIManager.GetInstance().SetRedrawForTreeViews(false);

			bool duplicate = false;
			if (dup != null)
			{
				duplicate = true;
				dup.Destroy();
				
				// delete old stored version
				string oldReferenceInfo = _references[dup] as string;
				XmlDocument oldReference = new XmlDocument();
				oldReference.LoadXml(oldReferenceInfo);
				// The version manager is initialised with the old stored reference while
				// IgnoreNewPools is false. After the new wrapper is built, `HighlightMissingPools`
				// runs and the flag is set back to true.
				DDPDesktopObjectPoolVersionManager.GetInstance().IgnoreNewPools = false;
				DDPDesktopObjectPoolVersionManager.GetInstance().Init(oldReference);
				
				// remove item
				_references.Remove(dup);
				wrapperColl.Delete(dup);
			}
            
            // create wrapper
			DDPDesktopApplicationWrapper wrapper = DDPWrapperManager.GetInstance().CreateDesktopApplicationWrapper();
			// The wrapper hangs under the first node of the applications tree, so that node must
			// exist.
			wrapper.Create(DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.Nodes[0]);
			wrapper.Init(reference.OuterXml);
			
			// add to wrappers
			wrapperColl.Add(wrapper);
			
			// add to references
			_references.Add(wrapper, reference.OuterXml);
	
			// only highlight if there was a real replacement
			if (dup != null)
			{
				DDPDesktopObjectPoolVersionManager.GetInstance().HighlightMissingPools();
				DDPDesktopObjectPoolVersionManager.GetInstance().IgnoreNewPools = true;
			}	

			// Any added reference, new or replacing, needs saving.
			_needsSave = true;

			if (duplicate)
			{
                ((DDPMenubarWrapper)DDPMenuEditorManager.GetInstance().Wrappers[0]).Refresh();
			}	


            // Redraw is restored and the applications root is enabled, since a reference now
            // exists.
            DDPMenuEditorUIManager.GetInstance().SetRedrawForTreeViews(true);
            ((DDPMenuEditorTreeNode)DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.Nodes[0]).Enabled = true;
		}

        /// <summary>
        /// Builds a wrapper from an Application element written by `SaveProject` and stores the
        /// element's OuterXml. Unlike the file-based overload, it does no duplicate check, no
        /// redraw handling and no marking for save, because `LoadProject` calls it while restoring
        /// a saved state.
        /// </summary>
        private void AddCompleteReference(XmlNode referenceInfo)
        {
            WrapperCollection wrapperColl = DDPMenuEditorManager.GetInstance().Wrappers;

   	        // create wrapper
			DDPDesktopApplicationWrapper wrapper = DDPWrapperManager.GetInstance().CreateDesktopApplicationWrapper();
			wrapper.Create(DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.Nodes[0]);
			wrapper.Init(referenceInfo.OuterXml);
			
			// add to wrappers
			wrapperColl.Add(wrapper);
			
			// add to references
			_references.Add(wrapper, referenceInfo.OuterXml);
        }

		/// <summary>
		/// Clearing the name forces `SaveProject` to show its dialog. If nothing was saved (dialog
		/// cancelled or write protection kept), the previous name is restored.
		/// </summary>
		public void SaveProjectAs()
		{
	        string oldFileName = _currentFileName;
			_currentFileName = string.Empty;
			bool saved = SaveProject();
			if (!saved)
			{
				_currentFileName = oldFileName; 
			}
		}

		/// <summary>
		/// Saves the project first, which may prompt for a file; if that save returns false,
		/// nothing is exported. The overrides and menu definition are then read back from the saved
		/// file and written as two separate files named after the chosen output name.
		/// </summary>
		public void ExportDDPLoaderFiles()
		{
			if (SaveProject())
			{
				// extract directory and filename
				int last = _currentFileName.LastIndexOf("\\");
				// Keeps the path up to and including the last backslash. For example,
				// "C:\proj\a.xml" gives last = 7 and a directory of "C:\proj\". With no backslash,
				// last is -1 and the directory is empty.
				string directory = _currentFileName.Substring(0, last + 1);

				// choose directory and filename
				SaveFileDialog fileDialog = new SaveFileDialog();
				fileDialog.Filter = _projectDialogFileFilter.Text;
				fileDialog.InitialDirectory = directory;
				fileDialog.RestoreDirectory = true;
				fileDialog.ShowDialog();
				// A cancelled dialog ends the export after the project has already been saved.
				if (fileDialog.FileName == string.Empty)
				{
					return;
				}

				directory = Path.GetDirectoryName(fileDialog.FileName);
				string name = Path.GetFileNameWithoutExtension(fileDialog.FileName);

				// load files
				XmlDocument project = new XmlDocument();
				project.XmlResolver = null;
				project.Load(_currentFileName);

				// Relies on the layout written by `SaveProject`; a missing section makes
				// SelectSingleNode return null and the attribute access throw.
				XmlNode overrideNode = project.SelectSingleNode("/ProjectInfo/Overrides");
				XmlAttribute overrideAttr = overrideNode.Attributes["OverrideInfo"];

				XmlNode menuNode = project.SelectSingleNode("/ProjectInfo/MenuDefinition");
				XmlAttribute menuAttr = menuNode.Attributes["definition"];
			
				// With the chosen name "Export", the files are Export_Overrides.xml and
				// Export_MenuDefinition.xml in the chosen directory.
				string overrideFile = Path.Combine(directory, name + "_Overrides.xml");
				string menuFile = Path.Combine(directory, name + "_MenuDefinition.xml");

				// modify write protection
				if (!ModifyWriteProtection(overrideFile)) return;
				// Both targets are checked before either is written, so declining for one file
				// leaves both untouched.
				if (!ModifyWriteProtection(menuFile)) return;


				// A null encoding makes XmlTextWriter write UTF-8 and omit the encoding attribute
				// from the declaration.
				XmlTextWriter xmlWriter = new XmlTextWriter(overrideFile, null);	
				xmlWriter.Formatting = Formatting.Indented;

				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("Overrides");
				// The stored override string already has its own Overrides root, which
				// `SaveProject` adds. Writing it raw inside this element therefore nests one
				// Overrides element in another.
				xmlWriter.WriteRaw(overrideAttr.Value);
				xmlWriter.WriteEndElement(); 
				xmlWriter.WriteEndDocument();
				
				xmlWriter.Flush();
				xmlWriter.Close();

				// The menu file is UTF-16 and holds only the raw string returned below, with no
				// declaration written by this writer.
				xmlWriter = new XmlTextWriter(menuFile, Encoding.Unicode);	
				xmlWriter.Formatting = Formatting.Indented;

				string extraInfo = GetExtraMenuInformation(menuAttr.Value);
				xmlWriter.WriteRaw(extraInfo);	

				xmlWriter.Flush();
				xmlWriter.Close();
			}
		}

		/// <summary>
		/// Returns the menu definition with two attributes added to each child of every
		/// ActionReference element that carries a GUID. DelayedText holds the text of the global
		/// Action with that GUID. DelayedAssembly holds the Assembly attribute of the
		/// AssemblyResourceDescription that the matching action in a referenced pool points to
		/// through its ResourceString. An error on one child is shown in a dialog and processing
		/// moves on to the next child.
		/// </summary>
		private string GetExtraMenuInformation(string menudefinition)
		{
			// load menu file
			XmlDocument menuInfo = new XmlDocument();
			menuInfo.LoadXml(menudefinition);

			// get Action references of loaded file
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(menuInfo.NameTable);
			// Every query uses the "ns" prefix, so menu and pool elements must be in this
			// namespace to be found. The same manager is reused for the pool documents.
			nsmgr.AddNamespace("ns", "uri://IxdalinCallalor/DDP/configuration/desktop/desktopobjectpool");

			XmlNodeList nodes = menuInfo.SelectNodes("//ns:ActionReference", nsmgr);

			foreach (XmlNode node in nodes)
			{
				foreach (XmlNode child in node) 
				{
					try
					{
						// get GUID
						XmlAttribute attr = child.Attributes.GetNamedItem("GUID") as XmlAttribute;
						// Children without a GUID attribute are skipped. A child with no attribute
						// collection, such as a text node, throws and ends up in the catch below.
						if (attr != null)
						{
							string guid = attr.Value;
							// get action with GUID
							Callalor.DDP.DesktopObjects.Actions.Action action = GlobalObjectManager.GetInstance().Get(guid) as Callalor.DDP.DesktopObjects.Actions.Action;

							// add extra Attribute with the Text of the foundObject
							XmlAttribute newAttribut = menuInfo.CreateAttribute("DelayedText");
							// If no global object has this GUID, or it is not an Action, `action`
							// is null and the exception goes to the catch; no DelayedText is added
							// then.
							newAttribut.Value = action.Text.Text;
							child.Attributes.Append(newAttribut);

							// Set once DelayedAssembly has been added; the breaks below then leave
							// the action collection loop and the pool loop.
							bool continueSearch = false;
							// search every Application for whether it contains the guid of the selected command !
							foreach (DDPDesktopApplicationWrapper application in _references.Keys)
							{
								for (int i = 0; i < application.ChildWrappers.Count; i++)
								{
									// A child wrapper that is not a pool wrapper gives null here,
									// and the next line throws into the catch.
									DDPDesktopObjectPoolWrapper pool = application.ChildWrappers[i] as DDPDesktopObjectPoolWrapper;
  	 						
									// create XmlDocument of DDP pool
									XmlDocument poolInfo = new XmlDocument();
									// The pool definition is parsed again for every action
									// reference child.
									poolInfo.LoadXml(pool.CurrentDefinition);
                          
									// Only the first ActionCollection in the pool document is
									// searched.
									XmlNode actionCollection = poolInfo.SelectSingleNode("//ns:ActionCollection", nsmgr);
									if (actionCollection != null)
									{
										// iterate through action collection children
										foreach (XmlNode collChild in actionCollection.ChildNodes)
										{
											// get GUID from action				
											XmlAttribute attrAction = collChild.Attributes.GetNamedItem("GUID") as XmlAttribute;
											if (attrAction != null)
											{
												string guidAction = attrAction.Value;
												if (guidAction == guid)
												{
                              
													// found your action
													// search GUID for ResourseDescription

													// search for ResourceString node
													XmlNode resString = collChild.SelectSingleNode(".//ns:ResourceString/ns:ResourceDescriptionReference/ns:ReferenceByGUID", nsmgr);
													// The resource GUID is taken from a ReferenceByGUID
													// element anywhere under the matching action's
													// ResourceString; actions without one get no
													// DelayedAssembly.
													if (resString != null)
													{
														// get ResDesc reference node
														XmlAttribute refGuid = resString.Attributes.GetNamedItem("GUID") as XmlAttribute;
														if (refGuid != null)
														{
															string resGuid = refGuid.Value;
                           
															// find respective ResourceDescription
															XmlNodeList resDescNodeList = poolInfo.SelectNodes("/ns:DesktopObjectPool/ns:ResourceDescriptionCollection/ns:AssemblyResourceDescription", nsmgr);
															// Only AssemblyResourceDescription elements directly
															// under the pool root's
															// ResourceDescriptionCollection are compared, by
															// their GUID attribute.
															foreach (XmlNode resDescAssembly in resDescNodeList)
															{
																XmlAttribute resGuidAssembly = resDescAssembly.Attributes.GetNamedItem("GUID") as XmlAttribute;
																if (resGuidAssembly != null && resGuidAssembly.Value == resGuid)
																{
																	// add new node with assembly information to the action node
																	XmlAttribute assemblyAttr = resDescAssembly.Attributes.GetNamedItem("Assembly") as XmlAttribute;
																	if (assemblyAttr != null)
																	{
																		string assemblyInfo = assemblyAttr.Value;
																		XmlAttribute newAttr = menuInfo.CreateAttribute("DelayedAssembly");
																		newAttr.Value = assemblyInfo;
																		child.Attributes.Append(newAttr);

																		continueSearch = true;	
																		break;
																	}
																}
															}
														}
													}
												}
											}
											// exit
											if (continueSearch)
											{
												break;
											}
										}
										if (continueSearch)
										{
											break;
										}
									}
								}
							}
						}
					}
					catch(Exception ex)
					{
						// After an error the child may already carry DelayedText, because that
						// attribute is appended before the pool search starts.
						ExceptionDialog ed = new ExceptionDialog();
						ed.SetException(ex);
						ed.ShowDialog();
					}
				}
			}

			// InnerXml serialises the whole modified document, including the added attributes.
			return menuInfo.InnerXml;
		}

		/// <summary>
		/// Returns true only after the whole file is written and the dirty flags are cleared. It
		/// returns false when the dialog is cancelled or write protection is kept. Any exception
		/// resets the cursor and is rethrown as `SaveProjectException` carrying the original.
		/// </summary>
		public bool SaveProject()
		{
			try
			{
				WrapperCollection wrapperColl = DDPMenuEditorManager.GetInstance().Wrappers;

				if (_currentFileName == string.Empty)
				{
					SaveFileDialog fileDialog = new SaveFileDialog();
					fileDialog.Filter = _projectDialogFileFilter.Text;
					fileDialog.RestoreDirectory = true;
					fileDialog.ShowDialog();
					// A cancelled dialog sets the name back to empty, so the block below is
					// skipped and false is returned.
					_currentFileName = fileDialog.FileName;
				}
				if (_currentFileName != string.Empty)
				{
					// modify write protection
					if (!ModifyWriteProtection(_currentFileName))
					{
						Cursor.Current = Cursors.Default;
						return false;
					}

					Cursor.Current = Cursors.WaitCursor;

					// save stuff
					XmlTextWriter xmlWriter = new XmlTextWriter(_currentFileName, null);	
					xmlWriter.Formatting = Formatting.Indented;

					xmlWriter.WriteStartDocument();
					xmlWriter.WriteStartElement("ProjectInfo");

					xmlWriter.WriteStartElement("References");
					// One Application element per map entry. `LoadProject` passes each of these
					// elements whole to `AddCompleteReference`, so the attribute names must stay
					// in step with what `Init` reads.
					foreach (DictionaryEntry des in _references)
					{
						xmlWriter.WriteStartElement("Application");

						DDPDesktopApplicationWrapper wrapper = des.Key as DDPDesktopApplicationWrapper;
						
						xmlWriter.WriteAttributeString("Title", wrapper.Name);
						xmlWriter.WriteAttributeString("Description", wrapper.Description);
						xmlWriter.WriteAttributeString("Configuration", wrapper.Configuration);
						xmlWriter.WriteAttributeString("Company", wrapper.Company);
						xmlWriter.WriteAttributeString("Product", wrapper.Product);
						xmlWriter.WriteAttributeString("Copyright", wrapper.Copyright);
						xmlWriter.WriteAttributeString("Trademark", wrapper.Trademark);
						xmlWriter.WriteAttributeString("Culture", wrapper.Culture);
						
						xmlWriter.WriteStartElement("DesktopObjectPools");
						// Each pool is written as its object GUID plus its current definition. The
						// writer escapes the definition text inside the attribute.
						for (int i = 0; i < wrapper.ChildWrappers.Count; i++)
						{
							DDPDesktopObjectPoolWrapper pool = wrapper.ChildWrappers[i] as DDPDesktopObjectPoolWrapper;
							string definition = pool.CurrentDefinition;

							xmlWriter.WriteStartElement("DesktopObjectPool");
							xmlWriter.WriteAttributeString("guid", pool.WrappedObject.GUID);
							xmlWriter.WriteAttributeString("definition", definition);
							xmlWriter.WriteEndElement();
						}
						xmlWriter.WriteEndElement(); // DesktopObjectPools

						xmlWriter.WriteEndElement(); //Application
					}
					xmlWriter.WriteEndElement(); // References
				
					xmlWriter.WriteStartElement("Overrides");
					// The override XML is built as a string with its own root and stored as an
					// escaped attribute value. `LoadProject` parses it again with LoadXml.
					StringBuilder overrideInfo = new StringBuilder();
					overrideInfo.Append("<Overrides>");

					DDPMenubarWrapper menubarWrapper = null;

					// write actions, menus, panels, buttons and desktops			
					for (int i = 0; i < wrapperColl.Count; i++)
					{
						// The exact type is compared, so only wrappers whose runtime type is
						// exactly `DDPDesktopApplicationWrapper` contribute overrides. If several
						// menubar wrappers exist, the last one is kept.
						if (wrapperColl[i].GetType() == typeof(DDPDesktopApplicationWrapper))
						{
							overrideInfo.Append(wrapperColl[i].GetOverrideInfo());
						}
						else if (wrapperColl[i].GetType() == typeof(DDPMenubarWrapper))
						{
							menubarWrapper = ((DDPMenubarWrapper)wrapperColl[i]);
						}
					}

					overrideInfo.Append("</Overrides>");
					xmlWriter.WriteAttributeString("OverrideInfo", overrideInfo.ToString());
					xmlWriter.WriteEndElement(); // Overrides

					// Requires a `DDPMenubarWrapper` in the collection; without one, this call
					// throws and the catch reports it as `SaveProjectException`.
					string menuDefinition = menubarWrapper.GetMenuDefinition();
					xmlWriter.WriteStartElement("MenuDefinition");
					xmlWriter.WriteAttributeString("definition", menuDefinition);
					xmlWriter.WriteEndElement(); // MenuDefinition

					xmlWriter.WriteEndElement(); // ProjectInfo
				
					xmlWriter.WriteEndDocument();
					xmlWriter.Flush();
					xmlWriter.Close();

					// Dirty flags are cleared only after the writer is closed, so a failed write
					// leaves the project marked as changed.
					DDPMenuEditorManager.GetInstance().ClearDirty();
					Cursor.Current = Cursors.Default;
					_needsSave = false;
					return true;
				}
				Cursor.Current = Cursors.Default;
				return false;
			}
			catch(Exception e)
			{
				Cursor.Current = Cursors.Default;
				throw new SaveProjectException(e.Message, e);
			}
		}

		/// <summary>
		/// Returns false when the user cancels or a requested save does not complete. Otherwise it
		/// tears down every wrapper, clears the selections and managers, disables the trees and
		/// raises ProjectClosed. Exceptions are rethrown as `CloseProjectException`.
		/// </summary>
		public bool CloseProject()
		{
			try
			{
				WrapperCollection wrapperColl = DDPMenuEditorManager.GetInstance().Wrappers;

				// check if dirty 
				bool dirty = false;
				for (int i = 0; i < wrapperColl.Count; i++)
				{
					if (wrapperColl[i].IsDirty())
					{
						dirty = true;
						break;
					}
				}

				if (dirty || _needsSave)
				{
					DialogResult result = MessageBox.Show(this._saveProjectMessage.Text, this._saveProjectCaption.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

					// A No answer falls through and closes without saving.
					if (result == DialogResult.Yes && !SaveProject())
					{
						return false;
					}
					else if (result == DialogResult.Cancel)
					{
						return false;
					}
				}

				// All three trees are suspended during teardown and resumed at the end of the
				// method.
				DDPMenuEditorUIManager.GetInstance().ActionsTreeView.BeginUpdate();
				DDPMenuEditorUIManager.GetInstance().MenuTreeView.BeginUpdate();
				DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.BeginUpdate();

				// delete stuff
				ArrayList deleteList = new ArrayList();
				// The wrappers are copied first, because Delete changes the collection while it is
				// being walked.
				for (int i = 0; i < wrapperColl.Count; i++)
				{
					deleteList.Add(wrapperColl[i]);
				}

				for (int i = 0; i < deleteList.Count; i++)
				{
					// everything gets destroyed, action group slot items are emptied, too
					((DDPWrapper)deleteList[i]).Destroy();

					// The menubar wrapper is destroyed but stays in the collection; `LoadProject`
					// and `AddReference` later cast Wrappers[0] to `DDPMenubarWrapper`.
					if (deleteList[i].GetType() != typeof(DDPMenubarWrapper))
					{
						wrapperColl.Delete((DDPWrapper)deleteList[i]);
					}
				}				

				// The selections held the closed project's nodes (under Mono a removed node leaves the
				// tree without a selection event); they go with them, and the buttons follow.
				DDPMenuEditorUIManager.GetInstance().MasterTreeView.SelectedNodes.Clear();
				DDPMenuEditorUIManager.GetInstance().ActionsTreeView.SelectedNodes.Clear();
				DDPMenuEditorUIManager.GetInstance().MenuTreeView.SelectedNodes.Clear();
				DDPMenuEditorUIManager.GetInstance().EnableDisableAdditionalControls();

				// The trees stay disabled until `ResetDDPMenuEditor` enables them again for a new
				// or loaded project.
				DDPMenuEditorUIManager.GetInstance().ActionsTreeView.Enabled = false;
				DDPMenuEditorUIManager.GetInstance().MenuTreeView.Enabled = false;
				DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.Enabled = false;

				// With the name cleared, the next save of a new project asks for a file.
				_currentFileName = string.Empty;
				DDPDesktopObjectPoolVersionManager.GetInstance().ClearAll();
                DDPMenuEditorFrameSlotsManager.GetInstance().ClearAll();
				_needsSave = false;

                // if actions tree and references are one, switch views
                if (DDPMenuEditorUIManager.GetInstance().ActionsTreeView == DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView)
                {
					DDPMenuEditorUIManager.GetInstance().SwitchViews();
                }

				((DDPMenuEditorTreeNode)DDPMenuEditorUIManager.GetInstance().MasterTreeView.Nodes[0]).Enabled = false;				
				((DDPMenuEditorTreeNode)DDPMenuEditorUIManager.GetInstance().MasterTreeView.Nodes[1]).Enabled = false;				
				((DDPMenuEditorTreeNode)DDPMenuEditorUIManager.GetInstance().MasterTreeView.Nodes[2]).Enabled = false;

                ((DDPMenuEditorTreeNode)DDPMenuEditorUIManager.GetInstance().ActionsTreeView.Nodes[0]).Enabled = false;				
				
				// Subscribers run while the trees are still in BeginUpdate.
				if (ProjectClosed != null)
				{
					ProjectClosed(this, EventArgs.Empty);
				}

				DDPMenuEditorUIManager.GetInstance().ActionsTreeView.EndUpdate();
				DDPMenuEditorUIManager.GetInstance().MenuTreeView.EndUpdate();
				DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.EndUpdate();

				return true;
			}
			catch(Exception e)
			{
				throw new CloseProjectException(e.Message, e);
			}
		}

		/// <summary>
		/// Closes the current project, resets the editor, then reads the chosen file. If the user
		/// cancels the close, nothing changes. If the user cancels the open dialog, the editor
		/// stays reset with an empty project and no event is raised. Exceptions reset the cursor
		/// and are rethrown as `LoadProjectException`.
		/// </summary>
		public void LoadProject()
		{
			try
			{
				if (!CloseProject())
				{
					return;
				}
				// reset lastID, GlobalReference, ...
				ResetDDPMenuEditor();

				IConfigurationFileManager configurationFileManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
				if (configurationFileManager == null)
				{
					throw new DDPApplicationException("IConfigurationFileManager not available !");
				}
				OpenFileDialog fileDialog = new OpenFileDialog();
				fileDialog.Filter = this._projectDialogFileFilter.Text;
				fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				fileDialog.RestoreDirectory = true;
				fileDialog.ShowDialog();
				if (fileDialog.FileName != string.Empty)
				{
					Cursor.Current = Cursors.WaitCursor;

					// load project, IMPORTANT: ORDER IS IMPORTANT !
					XmlDocument project = new XmlDocument();
					project.XmlResolver = null;
					project.Load(fileDialog.FileName);

					// first load the overrides to set the Actions, Menus, Panels, Buttons, Desktops with the correct GUID.
					XmlNode overrideNode = project.SelectSingleNode("/ProjectInfo/Overrides");
					// The attribute holds the escaped override XML written by `SaveProject`;
					// LoadXml turns it back into a document with an Overrides root.
					XmlAttribute overrideAttr = overrideNode.Attributes["OverrideInfo"];

                    XmlDocument overrideInfo = new XmlDocument();
                    overrideInfo.LoadXml(overrideAttr.Value);

                    // clear overrides, keep them for delayed creation of imported objects
                    DDPMenuEditorOverridesManager.GetInstance().Init(overrideInfo);
						
					// second load the references. This gems DesktopPool, DesktopPoolItem, ... and sets the GUID of DesktopPools correctly
					XmlNode refNode = project.SelectSingleNode("/ProjectInfo/References");
					// Each child here is an Application element as written by `SaveProject`.
					for (int i = 0; i < refNode.ChildNodes.Count; i++)
					{
						XmlNode refInfo = refNode.ChildNodes[i];
                        AddCompleteReference(refInfo);
					}

					// now it is time to load the menu which will load references to actions, buttons, ...
					// TreeNodes already defined
					XmlNode menuNode = project.SelectSingleNode("/ProjectInfo/MenuDefinition");
					XmlAttribute menuAttr = menuNode.Attributes["definition"];

					// The slot item nodes are added before the menu definition is loaded, so that
					// load can attach to them.
					DDPMenuEditorFrameSlotsManager.GetInstance().AddActionGroupSlotItemNodes();

					// finally load the menu definition
					((DDPMenubarWrapper)DDPMenuEditorManager.GetInstance().Wrappers[0]).LoadMenuDefinition(menuAttr.Value);
					// Overridden wrappers are updated only after the menu definition has been
					// loaded.
					DDPResourceItemWrapperManager.GetInstance().UpdateOverriddenWrappers();

					// Stored only after every step succeeded, so a later `SaveProject` writes back
					// to this file without a dialog.
					_currentFileName = fileDialog.FileName;
					DDPMenuEditorManager.GetInstance().ClearDirty();
					Cursor.Current = Cursors.Default;
					_needsSave = false;

					if (ProjectLoaded != null)
					{
						ProjectLoaded(this, EventArgs.Empty);
					}
				}
			}
			catch(Exception e)
			{
				Cursor.Current = Cursors.Default;
				throw new LoadProjectException(e.Message, e);
			}
		}

		/// <summary>
		/// Builds an empty project: close, reset, then add the slot item nodes. The file name was
		/// cleared by `CloseProject`, so the first save prompts for one.
		/// </summary>
		public void NewProject()
		{
			if (!CloseProject())
			{
				return;
			}

			ResetDDPMenuEditor();

            DDPMenuEditorFrameSlotsManager.GetInstance().AddActionGroupSlotItemNodes();

			if (NewProjectCreated != null)
			{
				NewProjectCreated(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Enables the trees and clears the GUID, node and frame slot managers and the reference
		/// map. The file name and save flag are not touched here; both callers run `CloseProject`
		/// first, which resets them.
		/// </summary>
		private void ResetDDPMenuEditor()
		{
			DDPMenuEditorUIManager.GetInstance().ActionsTreeView.Enabled = true;
			DDPMenuEditorUIManager.GetInstance().MenuTreeView.Enabled = true;
			DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.Enabled = true;

            DDPMenuEditorManager.GetInstance().CompleteInit();

			DDPActionGUIDManager.GetInstance().ClearAll();
            DDPActionGroupSlotItemGUIDManager.GetInstance().ClearAll();
			DDPMenuEditorNodeManager.GetInstance().ClearAll();
            DDPMenuEditorFrameSlotsManager.GetInstance().ClearAll();
			_references.Clear();
		}

		/// <summary>
		/// Returns true when the file does not exist, is not read-only, or the user agrees to clear
		/// the flag. Returns false only when the user declines. For example, attributes
		/// ReadOnly|Archive pass the bit test and trigger the question. Setting Normal also clears
		/// the other attributes, such as Archive.
		/// </summary>
		private bool ModifyWriteProtection(string filename)
		{
			if (File.Exists(filename))
			{
				FileAttributes attr = File.GetAttributes(filename);
				if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					// The file name fills the placeholder in the resource text.
					string question = String.Format(this._writeProtectedQuestion.Text, filename);
					if (MessageBox.Show(question, this._saveProjectCaption.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						File.SetAttributes(filename, FileAttributes.Normal);
					}
					else
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
