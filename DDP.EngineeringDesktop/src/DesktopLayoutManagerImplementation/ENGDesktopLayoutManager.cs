/*
 * Saves, restores, resets and deletes the desktop layout in three parts: bars through the
 * structured layer, docked tool windows through the docking manager, and document tab groups
 * through the tabbed MDI manager. Each part is kept per perspective as binary files next to XML
 * layout-info files held in an ENGLayoutInfoManager. Every file access runs under a named mutex
 * for the desktop. A failed load falls back from the requested file to a bak copy of the last
 * layout, then to the default layout, then to a reset that replays recorded dock and float
 * operations. Requests made during startup are cached and applied later by
 * ApplyLayoutFromStartSequence, after Initialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Callalor.DDP.BaseUtils.CommandLineHelper;
using Callalor.DDP.BaseUtils.FileUserRights;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.BarInterface;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;
using Callalor.DDP.DesktopServices.DesktopPerspectiveManager;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.DesktopServices.ToolWindowManager;
using Callalor.DDP.DocumentManager;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.DesktopFoundationLayer.FrameWindow;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DotNetBarImplementation.GUI;
using Callalor.DDP.EngineeringDesktop.Exceptions;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Misc;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.InternalServices.LayoutManager;
using Callalor.DDP.XmlDoc;
using Syncfusion.Runtime.Serialization;
using Syncfusion.Windows.Forms.Tools;

namespace Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation
{
	#region ENGDesktopLayoutManager
    /// <summary>
    /// Serves both as the public layout manager service and as the internal perspective hook. Its
    /// state is split between fields that steer a restore in progress (_restoring and the *Running
    /// flags), the in-memory layout infos in _layoutInfoManager, and the recorded layout operations
    /// that a tool window reset replays. Initialize must run after the constructor and before any
    /// save or restore, because it sets _layoutDirectory and creates _layoutInfoManager.
    /// </summary>
    public class ENGDesktopLayoutManager : IDesktopLayoutManager, IInternalLayoutManager
	{
		#region public types

		#region DynamicItemInfo
		/// <summary>
		/// Records a window that was created during a dynamic application load while stored layout
		/// info existed for it, so that DesktopApplicationLoadedEventHandler can apply that info
		/// once loading ends.
		/// </summary>
		private class DynamicItemInfo
		{
			/// <summary>
			/// Window key, used both as the dictionary key in _dynamicCreatedItems and as the key
			/// for layout info and window creator lookups.
			/// </summary>
			internal string _id;
		}
		#endregion DynamicItemInfo

        /// <summary>
        /// Lets CheckSaveWorkAreaInfo post CheckSaveWorkAreaInfoImpl to the frame window's thread
        /// with BeginInvoke when it is called from another thread.
        /// </summary>
        private delegate void CheckSaveWorkAreaInfoDelegate(string guid);

		#endregion public types

		#region public interface

		#region construction / destruction

		/// <summary>
		/// Registers this instance as the layout manager service first, so later service queries
		/// made during construction already find it. The persistence manager must already be
		/// registered, because its result is dereferenced at once. Initialize must still be called
		/// before layouts are saved or restored.
		/// </summary>
		public ENGDesktopLayoutManager(ENGFrameWindow frameWindow)
		{
			_frameWindow = frameWindow;

			ServiceManager.GetInstance().RegisterService(DesktopLayoutManagerService.GUID,this);
			_persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;

			// SavedEventHandler is called for saves of the PersistGuid settings block and pushes
			// changed menu settings back into the bar manager.
			_persistenceManager.AddEventHandler(PersistGuid,new LayoutSavedEventHandler(SavedEventHandler));

			// The stored value defaults to 0, so a missing entry means the layout is restored at
			// startup. A nonzero value is written by ApplyLayoutFromStartSequenceSub1 after a
			// startup restore failed.
			_ignoreRestoreLayoutInStartup = (_persistenceManager.RestoreParameterInfo(RestartInfoSection,RestartInfoIgnoreRestoreLayout,0) != 0);

			CommandLineHelper clHelper = CommandLineHelper.GetInstance();
			// The deleteAllDesktopLayoutFiles switch makes CreateLayoutInfoManager skip reading
			// info files, and makes the startup apply delete every desktop's layout folder instead
			// of restoring.
			_deleteAllDesktopLayoutFiles = clHelper.ContainsCommandArg("deleteAllDesktopLayoutFiles",true);

			DFLLayoutControl.ResetUsageData += new EventHandler(ResetUsageDataEventHandler);

			_frameWindow.ConfigurationFileLoader.RestoreLayoutChanged += new EventHandler(ConfigurationFileLoader_RestoreLayoutChanged);
		}

		#endregion construction / destruction 

		#region IDesktopLayoutManager Members

		void IDesktopLayoutManager.SaveCurrentLayout(string guid)
		{
			SaveCurrentLayout(guid, null);
		}

		/// <summary>
		/// Saves all parts, or only the per-window files of the given tool windows when toolWindows
		/// is not null. The log-off flag lives in StaticObjectsPool under the type's full name plus
		/// ".UserLogOff". It is registered as false on first use so the cast below cannot fail.
		/// While it is true, nothing is saved.
		/// </summary>
		internal void SaveCurrentLayout(string guid, ArrayList toolWindows)
		{
			if (!StaticObjectsPool.IsVariableRegistered(this.GetType().FullName + ".UserLogOff"))
			{
				StaticObjectsPool.RegisterStaticObject(this.GetType().FullName + ".UserLogOff", false);
			}

			if ((bool)StaticObjectsPool.GetValue(this.GetType().FullName + ".UserLogOff"))
			{
				return;
			}

			// A full save made during startup, before windows were restored, first realizes each
			// tool window's current active state. No stored info is consulted here, because
			// lookForStoredLayoutInfo is false. The saved state then matches the windows that are
			// actually shown.
			if ((toolWindows == null) && _frameWindow.IsStartupRunning && !_frameWindow.IsWindowRestoreLayoutDone)
			{
				FinalizeToolWinLayout(false, false, null);
			}

			SaveLayout(guid, toolWindows);
			// Only full saves take part in the default-layout bootstrap.
			// CheckPerspectiveDefaultLayout acts only when guid equals the current perspective ID.
			if (toolWindows == null)
			{
				CheckPerspectiveDefaultLayout(guid);
			}
		}

        /// <summary>
        /// Writes the same pool key that SaveCurrentLayout reads. In this static setter,
        /// MethodBase.GetCurrentMethod().DeclaringType gives this class, because this.GetType() is
        /// not available. Registration followed by SetValue leaves the key holding value in both
        /// cases.
        /// </summary>
        internal static bool UserLogOff
        {
            set
            {
                if(!StaticObjectsPool.IsVariableRegistered(MethodBase.GetCurrentMethod().DeclaringType.FullName + ".UserLogOff"))
                {
                    StaticObjectsPool.RegisterStaticObject(MethodBase.GetCurrentMethod().DeclaringType.FullName + ".UserLogOff",value);
                }

                StaticObjectsPool.SetValue(MethodBase.GetCurrentMethod().DeclaringType.FullName + ".UserLogOff",value);
            }
        }

		/// <summary>
		/// The result is discarded. This overload freezes the document manager and suspends frame
		/// painting around the restore.
		/// </summary>
		void IDesktopLayoutManager.RestoreLayout(string guid)
		{
			RestoreLayoutResult result = new RestoreLayoutResult();
			RestoreLayout(guid,null,ref result);
		}

		/// <summary>
		/// The perspective's stored layout infos are read before its last layout is restored. If
		/// RestorePerspectiveLayout fails, it deletes the perspective's whole layout folder.
		/// </summary>
		void IDesktopLayoutManager.ActivatePerspective(string guid)
		{
			IInternalLayoutManager layoutManager = this;
			RestoreLayoutResult result = new RestoreLayoutResult();
			layoutManager.NewActivePerspective(guid);
			layoutManager.RestorePerspectiveLayout(LastLayoutID,ref result);
		}

		string IDesktopLayoutManager.ActivePerspective
		{
			get { return _perspectiveID; }
		}

        #region Project

        #region Properties

        /// <summary>
        /// The service is looked up lazily, and the project load and save handlers are attached
        /// only on the first non-null result. While the service is missing, every read queries
        /// again.
        /// </summary>
        internal IProjectAccess ProjectAccess
        {
            get
            {
                if(_projectAccess == null)
                {
                    _projectAccess = ServiceManager.GetInstance().QueryService(ProjectAccessService.GUID) as IProjectAccess;

                    if(_projectAccess != null)
                    {
                        _projectAccess.LoadDocumentWindowsLayout += new EventHandler(_projectAccess_LoadDocumentWindowsLayout);
                        _projectAccess.SaveDocumentWindowsLayout += new EventHandler(_projectAccess_SaveDocumentWindowsLayout);
                    }
                }

                return _projectAccess;
            }
        }

        #endregion Properties

        #region helper methods

        /// <summary>
        /// With a loaded project, the folder is &lt;projectDir&gt;\_Admin\Desktops\&lt;default
        /// desktop id&gt;\Layouts, plus the configuration name when not started with the default
        /// configuration, and it is created if missing. Returns null when the project folder cannot
        /// be written, and callers then skip document window files entirely. Without a project, it
        /// falls back to _layoutDirectory.
        /// </summary>
        private string GetDocumentWindowsLayoutDir()
        {
            string windowsLayoutDir;
            if((ProjectAccess != null) && ProjectAccess.IsProjectLoaded())
            {
                FileUserRights projectDirRights = new FileUserRights(ProjectAccess.GetProjectDirectory(),true);
                if(!projectDirRights.CanSaveFile)
                {
                    return null;
                }

                windowsLayoutDir = System.IO.Path.Combine(ProjectAccess.GetProjectDirectory(),"_Admin");
                windowsLayoutDir = System.IO.Path.Combine(windowsLayoutDir,DesktopsPath);
                windowsLayoutDir = System.IO.Path.Combine(System.IO.Path.Combine(windowsLayoutDir,MultiDesktopConstants.DefaultDesktopId),
                                                          LayoutPath);
                if (!DFLFrameWindow.StartedWithDefaultConfiguration)
                {
                    windowsLayoutDir = System.IO.Path.Combine(windowsLayoutDir, DFLFrameWindow.DesktopConfigurationName);
                }
                if (!Directory.Exists(windowsLayoutDir))
                {
                    Directory.CreateDirectory(windowsLayoutDir);
                }
            }
            else
            {
                windowsLayoutDir = _layoutDirectory;
            }

            return windowsLayoutDir;
        }

        #endregion helper methods

        /// <summary>
        /// Called when the project is saved. It writes the document tab groups and their XML info
        /// under the current _layoutID while holding the layout mutex. It then clears the in-memory
        /// document info, so the next project starts from its own file. Failures are rethrown
        /// wrapped in DesktopLayoutManagerException.
        /// </summary>
        void _projectAccess_SaveDocumentWindowsLayout(object sender,EventArgs e)
        {
            Mutex win32Mutex = null;
            try
            {
                win32Mutex = SynchronizeLayoutFileAccess();

                // save attached document windows
                SaveDocWinLayout(_layoutID);
                SaveDocumentWindowsLayoutInfo(_layoutID);

                _layoutInfoManager.ClearDocumentWindowsInfo();
            }
            catch(Exception ex)
            {
                throw new DesktopLayoutManagerException(ex);
            }
            finally
            {
                if(win32Mutex != null)
                {
                    win32Mutex.ReleaseMutex();
                }
            }
        }

        #region file name building

        /// <summary>
        /// Returns &lt;_layoutDirectory&gt;\&lt;normalized perspective&gt;\ToolWndLayoutInfoSF.xml.
        /// As a side effect it creates the perspective folder, so even a read through this path
        /// leaves the folder behind.
        /// </summary>
        private string BuildToolWindowsLayoutInfoFileName(string perspectiveGuid)
        {
            perspectiveGuid = GuidHelper.NormalizeGUID(perspectiveGuid);

            // make sure the directory exists
            string dir = System.IO.Path.Combine(_layoutDirectory,perspectiveGuid);

            if(!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            dir = System.IO.Path.Combine(dir,ToolWindowsLayoutInfoFileName);

            return dir;
        }

        /// <summary>
        /// Same layout as the tool window path, but under the project-aware folder from
        /// GetDocumentWindowsLayoutDir. Returns null when that folder is not writable.
        /// </summary>
        private string BuildDocumentWindowsLayoutInfoFileName(string perspectiveGuid)
        {
            // if there is no document window layout dir we simply do nothing
            string windowsLayoutDir = GetDocumentWindowsLayoutDir();
            if(windowsLayoutDir != null)
            {
                perspectiveGuid = GuidHelper.NormalizeGUID(perspectiveGuid);

                // make sure the directory exists
                string dir = System.IO.Path.Combine(windowsLayoutDir,perspectiveGuid);

                if(!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                return System.IO.Path.Combine(dir,DocWindowsLayoutInfoFileName);
            }

            return null;
        }

        #endregion file name building

		/// <summary>
		/// Does nothing when restoring is disabled. It realizes tool window state with stored infos
		/// enforced. In VSNet MDI style it also loads the document tab groups for the current
		/// _layoutID, because the empty ID resolves to it. The MDI style check is skipped here
		/// because checkMdiState is false.
		/// </summary>
		internal void FinalizeWindowsDocWinLayout()
		{
			if(ShallRestoreLayout)
			{
				FinalizeToolWindowState(true,false,null);
                IDocumentWindowManager docManager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as IDocumentWindowManager;
                if(docManager != null && docManager.MDIStyle == DocumentWindowMDIStyle.VSNet)
                {
    				RestoreLayoutState state = new RestoreLayoutState();
				    LoadDocWinLayout("",false,ref state);
                }
			}
		}

        /// <summary>
        /// Handles a possible need to switch the document window layout to the new MDI style.
        /// </summary>
        internal void HandleMdiSwitchDocWinLayout()
        {
            // Skipped while a project load is already restoring document windows.
            // _mdiSwitchLayoutRunning stops LoadDocWinLayout from falling back to the last
            // successful file. The finally clears it even on the early return.
            try
            {
                if(_projectLoadLayoutRunning)
                {
                    return;
                }

                if(ShallRestoreLayout)
                {
                    _mdiSwitchLayoutRunning = true;
                    RestoreLayoutState state = new RestoreLayoutState();
                    LoadDocWinLayout("",false,ref state);
                }
            }
            finally
            {
                _mdiSwitchLayoutRunning = false;
            }
        }

        /// <summary>
        /// True only while HandleMdiSwitchDocWinLayout reloads document windows; it is read by the
        /// three fallback chains.
        /// </summary>
        private bool _mdiSwitchLayoutRunning;

        /// <summary>
        /// Called when a project is loaded. _projectLoadLayoutRunning makes SaveDocWinLayout a
        /// no-op, hides the "loaded default" message and makes HandleMdiSwitchDocWinLayout return
        /// early. The document info is reread from the project's file before loading with the MDI
        /// state check, so the stored MDI style is applied first. Placement helpers are then
        /// reloaded. In non-VSNet styles the windows are updated for MDI instead.
        /// </summary>
        void _projectAccess_LoadDocumentWindowsLayout(object sender,EventArgs e)
        {
            if(!ShallRestoreLayout)
            {
                return;
            }

            Mutex win32Mutex = null;
            try
            {
                win32Mutex = SynchronizeLayoutFileAccess();

                // reset and read document windows info
                _projectLoadLayoutRunning = true;
                _layoutInfoManager.ClearDocumentWindowsInfo();
                _layoutInfoManager.ReadDocumentWindowsStateInfo(BuildDocumentWindowsLayoutInfoFileName(GetCurrentPerspectiveID()));

                RestoreLayoutState state = new RestoreLayoutState();
                LoadDocWinLayout(_layoutID,true,ref state);

                // reapply placement logic
                foreach(ENGDocumentWindowCreator creator in _frameWindow.WindowManager.WindowCreatorManager.DocumentWindowCreators)
                {
                    if(creator.DocumentWindowPlacementHelper != null)
                    {
                        creator.DocumentWindowPlacementHelper.ReloadLayoutInfo();
                    }
                }

                // update tool window info in attached mode
                IDocumentWindowManager docManager = ServiceManager.GetInstance().
                                                    QueryService(DocumentWindowManagerService.GUID) as IDocumentWindowManager;
                if((docManager != null) && (docManager.MDIStyle != DocumentWindowMDIStyle.VSNet))
                {
                    _frameWindow.WindowManager.WindowCreatorManager.UpdateWindowsForMDI();
                }
            }
            catch(Exception ex)
            {
                throw new DesktopLayoutManagerException(ex);
            }
            finally
            {
                if(win32Mutex != null)
                {
                    win32Mutex.ReleaseMutex();
                }
                _projectLoadLayoutRunning = false;
            }
        }

        #endregion Project

        /// <summary>
        /// Deletes the bar, tool window and document window files for guid in the current
        /// perspective; the XML info files are left as they are.
        /// </summary>
        void IDesktopLayoutManager.DeleteLayout(string guid)
		{
			string perspectiveID = GetCurrentPerspectiveID();

			DeleteLayout(perspectiveID,guid);
		}

		/// <summary>
		/// True only when both the tool window and the bar files exist, unless a folder named after
		/// guid holds files (see CheckIfLayoutExists).
		/// </summary>
		bool IDesktopLayoutManager.IsLayoutAvailable(string guid)
		{
			return CheckIfLayoutExists(guid,true,true);
		}

		/// <summary>
		/// These explicit interface events forward to private events so that the same handlers are
		/// raised by OnLayoutLoaded, OnLayoutLoading and SaveLayout.
		/// </summary>
		event LayoutLoadedEventHandler IDesktopLayoutManager.LayoutLoaded
		{
			add { LayoutLoaded += value; }
			remove { LayoutLoaded -= value; }
		}

		event LayoutLoaded2EventHandler IDesktopLayoutManager.LayoutLoaded2
		{
			add { LayoutLoaded2 += value; }
			remove { LayoutLoaded2 -= value; }
		}

		event LayoutLoadingEventHandler IDesktopLayoutManager.LayoutLoading
		{
			add { LayoutLoading += value; }
			remove { LayoutLoading -= value; }
		}

		event LayoutSavingEventHandler IDesktopLayoutManager.LayoutSaving
		{
			add { layoutSaving += value; }
			remove { layoutSaving -= value; }
		}

		/// <summary>
		/// The setter is a no-op for an unchanged value. Otherwise it writes "1" or "0" into the
		/// frame manager's persisted XML and raises RestoreDefaultLayoutChanged.
		/// </summary>
		bool IDesktopLayoutManager.RestoreDefaultLayout
		{
			get
			{
				return _frameWindow.ConfigurationFileLoader.RestoreLayout;
			}
			set
			{
				if (_frameWindow.ConfigurationFileLoader.RestoreLayout == value)
					return;

				_frameWindow.ConfigurationFileLoader.RestoreLayout = value;
				UpdateRestoreDefaultLayout();
				FireRestoreDefaultLayoutChanged();
			}
		}

		/// <summary>
		/// Mapping back from the bar manager: Random reads as Fade, because the setter stores Fade
		/// as Random. Every value without a case, including Fade and None, reads as None.
		/// </summary>
		MenuAnimation IDesktopLayoutManager.MenuAnimation
		{
			get
			{
				switch(_dotnetbarManager.PopupAnimation)
				{
					case DevComponents.DotNetBar.ePopupAnimation.Random:
					{
						return MenuAnimation.Fade;
					}

					case DevComponents.DotNetBar.ePopupAnimation.Slide:
					{
						return MenuAnimation.Slide;
					}

					case DevComponents.DotNetBar.ePopupAnimation.SystemDefault:
					{
						return MenuAnimation.SystemDefault;
					}

					case DevComponents.DotNetBar.ePopupAnimation.Unfold:
					{
						return MenuAnimation.Unfold;
					}

					default:
					{
						return MenuAnimation.None;
					}
				}
			}
			// The setter does not assign _dotnetbarManager.PopupAnimation itself. It only writes
			// the name into the persisted settings, and SavedEventHandler copies that into the bar
			// manager when the persistence manager reports a save of PersistGuid. It returns early
			// when the mapped value already equals the bar manager's current one.
			set
			{
                string menuAnimation;

				MenuAnimation menu_Animation = value;
				DevComponents.DotNetBar.ePopupAnimation dotnetbar_Animation;

				switch(menu_Animation)
				{
					case MenuAnimation.Fade:
					{
						dotnetbar_Animation = DevComponents.DotNetBar.ePopupAnimation.Random;
						menuAnimation = "Random";
						break;
					}

					case MenuAnimation.Slide:
					{
						dotnetbar_Animation = DevComponents.DotNetBar.ePopupAnimation.Slide;
						menuAnimation = "Slide";
						break;
					}

					case MenuAnimation.SystemDefault:
					{
						dotnetbar_Animation = DevComponents.DotNetBar.ePopupAnimation.SystemDefault;
						menuAnimation = "SystemDefault";
						break;
					}

					case MenuAnimation.Unfold:
					{
						dotnetbar_Animation = DevComponents.DotNetBar.ePopupAnimation.Unfold;
						menuAnimation = "Unfold";
						break;
					}

					default: // IDesktopLayoutManager.MenuAnimation.None
					{
						dotnetbar_Animation = DevComponents.DotNetBar.ePopupAnimation.Random;
						menuAnimation = "None";
						break;
					}
				}

				if (dotnetbar_Animation == _dotnetbarManager.PopupAnimation)
					return;

				UpdateMenuAnimation(menuAnimation);
			}
		}

		/// <summary>
		/// Like the other boolean menu settings below, the setter applies the value to the bar
		/// manager and persists "True" or "False" under its XML name, then raises the change event.
		/// An unchanged value returns before any of that.
		/// </summary>
		bool IDesktopLayoutManager.ShowFullMenus
		{
			get
			{
				return _dotnetbarManager.AlwaysShowFullMenus;
			}
			set
			{
				if(_dotnetbarManager.AlwaysShowFullMenus == value)
				{
					return;
				}

				_dotnetbarManager.AlwaysShowFullMenus = value;
				UpdateBoolLayoutProperty(value,"AlwaysShowFullMenus");
				FireShowFullMenusChanged();
			}
		}

		bool IDesktopLayoutManager.ShowFullMenusOnHover
		{
			get
			{
				return _dotnetbarManager.ShowFullMenusOnHover;
			}
			set
			{
				if(_dotnetbarManager.ShowFullMenusOnHover == value)
				{
					return;
				}

				_dotnetbarManager.ShowFullMenusOnHover = value;
				UpdateBoolLayoutProperty(value,"ShowFullMenusOnHover");
				FireShowFullMenusOnHoverChanged();
			}
		}

		bool IDesktopLayoutManager.ShowShortcutKeysInToolTips
		{
			get
			{
				return _dotnetbarManager.ShowShortcutKeysInToolTips;
			}
			set
			{
				if(_dotnetbarManager.ShowShortcutKeysInToolTips == value)
				{
					return;
				}

				_dotnetbarManager.ShowShortcutKeysInToolTips = value;
				// The XML element name uses "ShortCut" spelling, and it must match the name read
				// in LoadSettings and SavedEventHandler.
				UpdateBoolLayoutProperty(value,"ShowShortCutKeysInToolTips");
				FireShowShortcutKeysInToolTipsChanged();
			}
		}

		bool IDesktopLayoutManager.ShowToolTips
		{
			get
			{
				return _dotnetbarManager.ShowToolTips;
			}
			set
			{
				if(_dotnetbarManager.ShowToolTips == value)
				{
					return;
				}

				_dotnetbarManager.ShowToolTips = value;
				UpdateBoolLayoutProperty(value,"ShowToolTips");
				FireShowToolTipsChanged();

			}
		}

		/// <summary>
		/// Kept only in memory and never persisted. A change is applied to each bar currently in
		/// the bar manager and to the customize context menu.
		/// </summary>
		bool IDesktopLayoutManager.EnableCustomizing
		{
			get
			{
				return _enableCustomizing;
			}
			set
			{
				if (_enableCustomizing == value)
					return;

				_enableCustomizing = value;
				foreach (DevComponents.DotNetBar.Bar bar in _dotnetbarManager.Bars)
				{
					bar.CanCustomize = value;
				}
				_dotnetbarManager.ShowCustomizeContextMenu = value;
			}
		}

		/// <summary>
		/// Reading this can assign a new GUID to _layoutID when none is set (see LayoutID).
		/// </summary>
		string IDesktopLayoutManager.CurrentLayout
		{
			get
			{
				return LayoutID;
			}
		}

		/// <summary>
		/// Refused with an information box while the last full-screen layout is active. The last
		/// bar files (normal and full screen) of the current perspective are deleted first, so the
		/// restore cannot pick them up. Only bars are restored, from the default layout matching
		/// the screen mode. _layoutID is put back afterwards because RestoreLayout overwrites it.
		/// </summary>
		void IDesktopLayoutManager.ResetMenuAndToolbarLayout()
		{
			if(_layoutID == FrameLastFullScreenLayoutID)
			{
				ResourceManager resManager = GetResourceManager();
                MessageBox.Show(resManager.GetString("DefaultLayoutMsg"),GetMessageBoxTitle(),MessageBoxButtons.OK,MessageBoxIcon.Information);
				return;
			}

			string previousLayoutID = _layoutID;
			Cursor previousCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			DeleteLastBarLayoutFile(GetCurrentPerspectiveID());
			try
			{
                // Arguments (windows: false, actions: true) restore bars only.
                RestoreLayout(_frameWindow.InFullScreenMode	? DefaultFullScreenLayoutID : DefaultLayoutID,false,true);
			}
			catch
			{
				Cursor.Current = previousCursor;
				throw;
			}
			finally
			{
				_layoutID = previousLayoutID;
				Cursor.Current = previousCursor;
			}
		}


		/// <summary>
		/// Same guard as the menu reset. It deletes the last tool window files and removes the
		/// last-layout entries from the XML info, then shows the facade window while it works. In
		/// the default perspective outside full screen, it replays the recorded dock and float
		/// operations between loading and loaded events instead of reading a file. Other
		/// perspectives and full screen load the default tool window layout file.
		/// </summary>
		void IDesktopLayoutManager.ResetToolWindowLayout()
		{
			if (_layoutID == FrameLastFullScreenLayoutID)
			{
				ResourceManager resManager = GetResourceManager();
                MessageBox.Show(resManager.GetString("DefaultLayoutMsg"),GetMessageBoxTitle(),MessageBoxButtons.OK,MessageBoxIcon.Information);
				return;
			}

			string previousLayoutID = _layoutID;
			Cursor previousCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			DeleteLastToolWindowLayoutFile(GetCurrentPerspectiveID());

			IDesktopFrameManager frameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			if(frameManager != null)
			{
				frameManager.ShowFacadeWindow(true);
			}

			try
			{
				if (_frameWindow.InFullScreenMode)
				{
					RestoreLayout(DefaultFullScreenLayoutID,true,false);
				}
				else
				{
					// Case-insensitive comparison through ToLower on both sides.
					if (GetCurrentPerspectiveID().ToLower().CompareTo(PerspectivesConstants.DefaultPerspectiveID.ToLower()) == 0)
					{
						try
						{
							OnLayoutLoading(DefaultLayoutID, false, true);
							OnBeforeLayoutLoaded();
						}
						catch (Exception ex)
						{
							ExceptionReport.DoReport(new DesktopLayoutManagerException(ex));
						}

						// false: the facade window is already shown by this method, so the inner
						// reset must not show or hide it again.
						ResetToolWindowLayout(false);

						try
						{
							OnLayoutLoaded(DefaultLayoutID, false, true);
						}
						catch (Exception ex)
						{
							ExceptionReport.DoReport(new DesktopLayoutManagerException(ex));
						}

						_frameWindow.WindowManager.RedoActiveState();
					}
					else
					{
						RestoreLayout(DefaultLayoutID,true,false);
					}
				}
			}
			catch
			{
				Cursor.Current = previousCursor;
				throw;
			}
			finally
			{
				if(frameManager != null)
				{
					frameManager.ShowFacadeWindow(false);
				}

				_layoutID = previousLayoutID;
				Cursor.Current = previousCursor;
			}
		}

		#endregion IDesktopLayoutManager Members

		#endregion public interface

		#region internal api

		/// <summary>
		/// Order matters. LoadSettings needs the persistence manager. PrepareLayoutDirectory sets
		/// _layoutDirectory, which CreateLayoutInfoManager uses to read the info files.
		/// CheckWorkAreaChange builds file names and deletes files, so it must come last.
		/// </summary>
		internal void Initialize()
		{
			LoadSettings();
			PrepareLayoutDirectory();
			CreateLayoutInfoManager();
			InitDesktopAppManager();
			CheckWorkAreaChange();
		}

		/// <summary>
		/// Works only during a restore. It sends WM_SETREDRAW with wParam 0, which turns redrawing
		/// off, to the control and to its direct children, not to deeper descendants. It remembers
		/// the control once in _controls, which is cleared at the start of each restore.
		/// </summary>
		internal void SetReDraw(Control ctrl)
		{
			IntPtr lp = new IntPtr(0);

			if(_restoring)
			{
				NativeAPI.SendMessage(ctrl.Handle,NativeAPI.WM_SETREDRAW,lp,IntPtr.Zero);
				for(int i=0;i<ctrl.Controls.Count;i++)
				{
					NativeAPI.SendMessage(ctrl.Controls[i].Handle,NativeAPI.WM_SETREDRAW,lp,IntPtr.Zero);
				}
				if(!_controls.Contains(ctrl))
				{
					_controls.Add(ctrl);
				}
			}
		}

		/// <summary>
		/// Shows the "ApplyLayoutErrorMsg" box when the startup apply fails. On failure, Sub1 has
		/// already set the flag that skips restoring on the next start.
		/// </summary>
		internal bool ApplyLayoutFromStartSequence()
		{
			if(!ApplyLayoutFromStartSequenceSub1())
			{
				DisplayErrorMessageBox("ApplyLayoutErrorMsg");
				return false;
			}
			return true;
		}

		/// <summary>
		/// During the startup sequence only the last requested guid is cached, and true is returned
		/// without loading. Otherwise the document manager is frozen, painting is suspended and all
		/// three parts are restored. Because _restoring is already true when the inner method runs,
		/// that method neither owns the flag nor takes the shortcut for cached startup requests.
		/// The finally undoes each step even if the restore throws.
		/// </summary>
		internal bool RestoreLayout(string guid,ArrayList toolWindows,ref RestoreLayoutResult result)
		{
			if(_frameWindow.IsInStartUpSequence)
			{
				// the layout is applied after the startup sequence has been finished
				_cachedGUID = guid;
				return true;
			}

			IDocumentWindowManager docManager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as IDocumentWindowManager;
			ENGDesktopFrameManager frameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as ENGDesktopFrameManager;
			try
			{
				if((docManager != null) && !_frameWindow.IsInStartUpSequence)
				{
					docManager.Freeze = true;
				}
				_restoring = true;
				_controls.Clear();
				if(frameManager != null)
				{
					frameManager.SuspendFramePaint();
				}
				return RestoreLayout(guid,true,true,true,toolWindows,result);
			}
			finally
			{
				if(frameManager != null)
				{
					frameManager.ResumeFramePaint();
				}
				_restoring = false;
				if((docManager != null) && !_frameWindow.IsInStartUpSequence)
				{
					docManager.Freeze = false;
				}
			}
		}

		/// <summary>
		/// The windows flag drives both tool and document windows. This overload does not freeze
		/// the document manager or suspend painting.
		/// </summary>
		internal bool RestoreLayout(string guid,bool windows,bool actions)
		{
			RestoreLayoutResult result = new RestoreLayoutResult();
			return RestoreLayout(guid,windows,windows,actions,null,result);
		}

		/// <summary>
		/// Core restore, run under the layout mutex. It fires the loading events, reads the stored
		/// infos of the current perspective, maps the guid to a layout ID, loads each requested
		/// part and then finalizes. Returns false when a part failed even after its fallbacks; that
		/// part's slot in result is then set to Failure. Listener exceptions are reported and do
		/// not stop the restore. Any other exception is rethrown wrapped.
		/// </summary>
		private bool RestoreLayout(string guid,bool restoreToolWindowLayout,bool restoreDocWindowLayout,bool restoreBarLayout,IList toolWindows,RestoreLayoutResult result)
        {
            bool windows = (restoreToolWindowLayout || restoreDocWindowLayout);

			bool actionManagerWasTouched = false;
			bool windowManagerWasTouched = false;
            bool success = true;

			// While a startup request is still cached and no outer restore is running, a bar-only
			// request is skipped and reported as success. The bars are then applied with the
			// cached guid. ApplyLayoutFromStartSequenceSub2 clears _cachedGUID before calling, so
			// its own bar-only call is not skipped.
			if (_cachedGUID != string.Empty && !_restoring)
			{
                // we do not handle this startup sequence request now, but delay it until the startup sequence has been finished
				if (restoreBarLayout && !windows)
				{
					return true;
				}
			}

			Mutex win32Mutex = null;
            try
            {
                win32Mutex = SynchronizeLayoutFileAccess();
				// inform all listeners
				try
				{
					OnLayoutLoading(guid,restoreBarLayout,windows);
					OnBeforeLayoutLoaded();
				}
				catch(Exception ex)
				{
					ExceptionReport.DoReport(new DesktopLayoutManagerException(ex));
				}

                // read layout informations for perspective		
                string perspectiveID = GetCurrentPerspectiveID();

				if(restoreToolWindowLayout && (!string.IsNullOrEmpty(perspectiveID)))
				{
                    _layoutInfoManager.ReadToolWindowsStateInfo(BuildToolWindowsLayoutInfoFileName(perspectiveID));
				}
                if(restoreDocWindowLayout && (!string.IsNullOrEmpty(perspectiveID)) )
                {
                    _layoutInfoManager.ClearDocumentWindowsInfo();
                    _layoutInfoManager.ReadDocumentWindowsStateInfo(BuildDocumentWindowsLayoutInfoFileName(perspectiveID));
                }

				// layout guid 
				if (String.Compare(guid,perspectiveID,true) == 0)
				{
					_layoutID = _frameWindow.InFullScreenMode ? FrameLastFullScreenLayoutID : FrameLastLayoutID;
				}
				else
				{
					_layoutID = guid;
				}

				// Runs after the infos are read and _layoutID is set, so the window manager sees
				// the new perspective's data.
				_frameWindow.WindowManager.ReloadLayoutInfo();

				bool restoreCompleted = false;

				// restoreCompleted means this call set _restoring itself and must clear it. When
				// an outer caller such as the public overload owns the flag, it is left alone.
				if (!_restoring)
				{
					restoreCompleted = true;
					_restoring = true;
				}

				if (restoreToolWindowLayout)
				{
					if (!LoadToolWinLayout(guid,toolWindows,ref result.ToolWindowState))
					{
						result.ToolWindowState = RestoreLayoutState.Failure;
						success = false;
					}
					windowManagerWasTouched = true;
				}
				if (restoreDocWindowLayout)
				{
                    // Document windows are not loaded during the startup sequence, even when
                    // requested.
                    if(!_frameWindow.IsInStartUpSequence)
                    {
				        if(!LoadDocWinLayout(guid,true,ref result.DocumentWindowState))
				        {
					        result.DocumentWindowState = RestoreLayoutState.Failure;
					        success = false;
                        }
				    }
				}
				if (restoreBarLayout)
				{
					if (!LoadBarLayout(guid,ref result.BarState))
					{
						result.BarState = RestoreLayoutState.Failure;
						success = false;
					}
					actionManagerWasTouched = true;
				}

				if (restoreCompleted)
				{
					_restoring = false;
				}

				// Finalization is skipped during startup. Before bars are restored, tool windows
				// are finalized for the same toolWindows filter.
				if (!_frameWindow.IsInStartUpSequence)
				{
					if (restoreToolWindowLayout)
					{
						FinalizeToolWinLayout(true,false,toolWindows);
					}
					if (restoreBarLayout)
					{
						FinalizeBarLayout();
					}
				}

				try
				{
					// The layout infos are reassigned to guid only when both bars and tool windows
					// were touched (see OnLayoutLoaded).
					OnLayoutLoaded(guid,actionManagerWasTouched,windowManagerWasTouched);
				}
				catch (Exception ex)
				{
					ExceptionReport.DoReport(new DesktopLayoutManagerException(ex));
				}
			}
			catch (Exception ex)
			{
				throw new DesktopLayoutManagerException(ex);
			}
            finally
            {
                if(win32Mutex != null)
                {
                    win32Mutex.ReleaseMutex();
                }
            }

			return success;
		}

		#endregion internal api

		#region private api
		/// <summary>
		/// Raised after the loading event, once the stored infos are about to be reread.
		/// </summary>
		private void OnBeforeLayoutLoaded()
		{
			if (BeforeLayoutLoaded != null)
			{
				BeforeLayoutLoaded(this,EventArgs.Empty);
			}
		}

		/// <summary>
		/// Runs under the layout mutex. It clears the in-memory infos of the current perspective,
		/// then gives BeforeLayoutSaved listeners a chance to register their state. It writes the
		/// tool window, document window and bar binaries, then the tool and document XML infos, and
		/// finally records the work area. Any exception is rethrown wrapped in
		/// DesktopLayoutManagerException.
		/// </summary>
		private void SaveLayout(string guid,IList toolWindows)
		{
            Mutex win32Mutex = null;
            try
            {
                win32Mutex = SynchronizeLayoutFileAccess();
                _layoutInfoManager.ClearInfoForPerspective(GetCurrentPerspectiveID());

                if (BeforeLayoutSaved != null)
                {
                    BeforeLayoutSaved(this,EventArgs.Empty);
                }

                // inform all listeners
                if(layoutSaving != null)
                {
                    // Each saving handler is invoked on its own with its exception swallowed, so
                    // one failing listener stops neither the others nor the save.
                    Delegate[] allDelegates = layoutSaving.GetInvocationList();
                    foreach(Delegate handler in allDelegates)
                    {
                        try
                        {
                            handler.DynamicInvoke(this,guid);
                        }
                        catch
                        {
                        }
                    }
                }

                SaveToolWinLayout(guid,toolWindows);
                SaveDocWinLayout(guid);
                SaveBarLayout(guid);
                SaveToolWindowsLayoutInfo(guid);
                SaveDocumentWindowsLayoutInfo(guid);

                if (AfterLayoutSaved != null)
                {
                    AfterLayoutSaved(this,EventArgs.Empty);
                }

                CheckSaveWorkAreaInfo(guid);
            }
            catch(Exception ex)
            {
                throw new DesktopLayoutManagerException(ex);
            }
            finally
            {
                if(win32Mutex != null)
                {
                    win32Mutex.ReleaseMutex();
                }
            }
		}

		#endregion private api
		
		#region internal properties

		/// <summary>
		/// These IDs, like the private constants below, are turned into file name tags by
		/// GetNameFromLayoutID.
		/// </summary>
		internal static string DefaultLayoutID
		{
			get
			{
				return PerspectivesConstants.PerspectiveDefaultLayoutID;
			}
		}

		internal static string DefaultFullScreenLayoutID
		{
			get
			{
				return FrameDefaultFullScreenLayoutID;
			}
		}

		internal static string LastLayoutID
		{
			get
			{
				return FrameLastLayoutID;
			}
		}

        internal static string LastFullScreenLayoutID
		{
			get
			{
				return FrameLastFullScreenLayoutID;
			}
		}

		/// <summary>
		/// Returns the configured value, except during startup while the ignore flag is set. That
		/// flag is set after a failed startup restore or a work area change, and then false is
		/// returned until startup ends.
		/// </summary>
		internal bool ShallRestoreLayout
		{
			get
			{
				bool shallRestoreLayout = _frameWindow.ConfigurationFileLoader.RestoreLayout;
				if (shallRestoreLayout && _frameWindow.IsStartupRunning && _ignoreRestoreLayoutInStartup)
				{
					return false; // we ignore this settings until we leave start up mode
					// without this workaround we may get a crash :( 
					// (on showing a Window which should be in double docking mode)
					// to prevent this, we ignore this settings temporarily and store this.
				}
				return shallRestoreLayout;
			}
		}

		/// <summary>
		/// An unset ID is replaced by a new GUID in "B" format, a braced hyphenated string, and
		/// kept, so later reads return the same value.
		/// </summary>
		internal string LayoutID
		{
			get
			{
                if (string.IsNullOrEmpty(_layoutID))
                {
                    _layoutID = Guid.NewGuid().ToString("B");
                }
				return _layoutID;
			}
			set
			{
				_layoutID = value;
			}
		}

		/// <summary>
		/// Every per-window and whole-layout window file is written and read with this binary mode.
		/// </summary>
		internal static SerializeMode WinLayoutSerializeMode
		{
			get
			{
				return SerializeMode.BinaryFile;
			}
		}

		internal bool DynamicAppLoadActive
		{
			get
			{
				return _dynamicAppLoadActive;
			}
		}

        internal bool ActivatingPerspectiveRunning
        {
            get { return _activatingPerspectiveRunning; }
        }

		#endregion internal properties

		#region internal methods

		/// <summary>
		/// Restores windows and bars after a screen change. _screenChangeLayoutRunning stops the
		/// fallback to the last successful file, and _restoring is set so the inner restore does
		/// not own it. Exceptions are reported and traced, never rethrown, and both flags are
		/// cleared in the finally.
		/// </summary>
		internal void RestoreLayoutForScreenChange(string guid)
		{
            _screenChangeLayoutRunning = true;
			_restoring = true;
			_controls.Clear();
			try
			{
				RestoreLayout(guid,true,true);
			}
			catch (Exception ex)
			{
				ExceptionReport.DoReport(ex);
				System.Diagnostics.Trace.WriteLine(ex.Message);
			}
			finally
			{
                _screenChangeLayoutRunning = false;
                _restoring = false;
			}
		}

        /// <summary>
        /// Path of one window's own layout file:
        /// &lt;_layoutDirectory&gt;\&lt;perspective&gt;\&lt;layoutID&gt;\&lt;accessPath&gt;.bin,
        /// for example ...\P\L\K.bin for perspective P, layout L and window key K. An empty
        /// layoutID uses _layoutID. Unlike BuildPersistFileName, the ID is used as is, without
        /// normalizing or mapping to a name. The folder is created only when createFolder is true.
        /// </summary>
        internal string GetWindowSerialFileName(string layoutID,string accessPath,bool createFolder)
        {
            if(string.IsNullOrEmpty(layoutID))
            {
                layoutID = _layoutID;
            }

            // make sure the directory exists
            string dir = System.IO.Path.Combine(_layoutDirectory,GetCurrentPerspectiveID());
            dir = System.IO.Path.Combine(dir,layoutID);

            if(!Directory.Exists(dir))
            {
                if(createFolder)
                {
                    Directory.CreateDirectory(dir);
                }
            }

            return (System.IO.Path.Combine(dir,accessPath + WinLayoutFileNameExt));
		}

		// To be truely compatible with ToolStudio2.2 solid view window layout, we have to remove extension from file name
		// because SidePane will automatically append extension
		internal static string PrepareFileNameForSerializer(string fileName)
		{
            // Removes one trailing ".bin", so "...\ToolWindowLayoutSF_LastLayout.bin" becomes
            // "...\ToolWindowLayoutSF_LastLayout". Names without that ending are returned
            // unchanged. The EndsWith comparison here is case-sensitive.
            if(fileName.EndsWith(WinLayoutFileNameExt))
            {
                int len = WinLayoutFileNameExt.Length;
                fileName = fileName.Remove(fileName.Length - len,len);
            }
            return fileName;
		}

		#endregion internal methods

		#region private properties

		/// <summary>
		/// Returns false ("not final yet") only while startup finalization or a dynamic application
		/// load is under way, restoring is enabled and stored info exists for id. During a dynamic
		/// load with create set, id is recorded once for later application. Example: a dynamic
		/// load, restore on, info present and create false returns true.
		/// </summary>
		private bool IsItemFinalized(string id,bool create)
		{
			bool isStartupRunning = _frameWindow.IsStartupRunning && !_frameWindow.IsWindowFinalizationDone;
			if(isStartupRunning || _dynamicAppLoadActive)
			{
				bool shallRestoreLayout = ShallRestoreLayout;
				bool layoutInfoAvailable = _layoutInfoManager.IsThereLayoutInfo(id);
				if(shallRestoreLayout && layoutInfoAvailable)
				{
					if(isStartupRunning)
					{
						return false;
					}
					if(_dynamicAppLoadActive && create)
					{
						if(!_dynamicCreatedItems.ContainsKey(id))
						{
							DynamicItemInfo itemInfo = new DynamicItemInfo();
							itemInfo._id = id;
							_dynamicCreatedItems.Add(id,itemInfo);
						}
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Tells if the passed control or window with the given id was restored during RestoreLayout() but
		/// is not yet in its final state (because it is not yet there, because it has to be finally
		/// arranged or created (toolwindows)).
		/// </summary>
		/// <param name="id">The unique id of the window.</param>
		/// <param name="create">Set this to true if the window is just about to be created.</param>
		/// <returns></returns>
		internal bool IsToolWindowFinalized(string id, bool create)
		{
			// Adds a second rule to IsItemFinalized: throughout startup, until window finalization
			// is done, every tool window counts as not final, even one without stored info.
			if (IsItemFinalized(id, create))
			{
                bool isStartupRunning = _frameWindow.IsStartupRunning && !_frameWindow.IsWindowFinalizationDone;
                if (isStartupRunning)
                {
                    return false;
                }
				return true;
			}
			return false;
		}

        /// <summary>
		/// Tells if the passed control or window with the given id was restored during RestoreLayout() but
		/// is not yet in its final state (because it is not yet there, because it has to be finally
		/// arranged or created (document windows)).
		/// </summary>
		/// <param name="id">The unique id of the window.</param>
		/// <param name="create">Set this to true if the window is just about to be created.</param>
		/// <returns></returns>
        internal bool IsDocumentWindowFinalized(string id,bool create)
        {
            // Same rule as IsToolWindowFinalized, applied to document windows.
            if(IsItemFinalized(id,create))
            {
                bool isStartupRunning = _frameWindow.IsStartupRunning && !_frameWindow.IsWindowFinalizationDone;
                if(isStartupRunning)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

		/// <summary>
		/// True only before the startup window restore is done, when startup restore is not being
		/// ignored and the stored info for id exists and is bound.
		/// </summary>
		internal bool WillToolWindowBeRestored(string id)
		{
            bool isStartupRunning = _frameWindow.IsStartupRunning && !_frameWindow.IsWindowRestoreLayoutDone && !_ignoreRestoreLayoutInStartup;
            
			if(isStartupRunning)
			{
				bool shallRestoreLayout = ShallRestoreLayout;
				ENGLayoutInfo info = _layoutInfoManager.GetLayoutInfo(id);
				if(shallRestoreLayout && (info != null) && !info.UnBound)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// found reports whether stored info decided the answer. Without it, or with restoring
		/// disabled, a window counts as active.
		/// </summary>
		internal bool IsToolWindowActive(string id,out bool found)
		{
			bool shallRestoreLayout = ShallRestoreLayout;
			ENGToolWindowLayoutInfo info = _layoutInfoManager.GetLayoutInfo(id) as ENGToolWindowLayoutInfo;
			if(shallRestoreLayout && (info != null))
			{
				found = true;
				return info.Active;
			}
			found = false;
			return true;
		}

		/// <summary>
		/// Same lookup as IsToolWindowActive, but the default without stored info is not floating.
		/// </summary>
		internal bool IsToolWindowFloating(string id,out bool found)
		{
			bool shallRestoreLayout = ShallRestoreLayout;
			ENGToolWindowLayoutInfo info = _layoutInfoManager.GetLayoutInfo(id) as ENGToolWindowLayoutInfo;
			if(shallRestoreLayout && (info != null))
			{
				found = true;
				return info.IsFloating;
			}
			found = false;
			return false;
		}

		/// <summary>
		/// Calls made before Initialize created the info manager are ignored silently, and
		/// GetLayoutInfo then returns null.
		/// </summary>
		internal void RegisterLayoutInfo(ENGLayoutInfo info)
		{
			if (_layoutInfoManager != null)
			{
				_layoutInfoManager.RegisterLayoutInfo(info);
			}
		}

		internal ENGLayoutInfo GetLayoutInfo(string id)
		{
			if (_layoutInfoManager != null)
			{
				return _layoutInfoManager.GetLayoutInfo(id);
			}
			return null;
		}

		/// <summary>
		/// Reevaluates all layout informations and replaces the given layout for unassigned layout infos
		/// </summary>
		/// <param name="layoutID">the layout ID for unassigned</param>
		internal void UpdateLayoutInfos(string layoutID)
		{
			if (_layoutInfoManager != null)
			{
				_layoutInfoManager.UpdateLayoutInfos(layoutID);
			}
		}

        /// <summary>
		/// Checks if there is layout information for the given GUID.
		/// </summary>
		/// <returns>true, if there is layout information, false otherwise</returns>
		internal bool CheckIfLayoutExists(string guid,bool windows,bool bars)
		{
			if(!bars && !windows)
			{
				return false;
			}

			bool result = true;

            Mutex win32Mutex = null;
            try
            {
                win32Mutex = SynchronizeLayoutFileAccess();
				guid = GuidHelper.NormalizeGUID(guid);

				// check dir for theses guid
				string perspDir = System.IO.Path.Combine(_layoutDirectory,guid);

				if(Directory.Exists(perspDir))
				{
					DirectoryInfo dir = new DirectoryInfo(perspDir);
					string pattern = "*.*";
					FileInfo[] files = dir.GetFiles(pattern);
                    // Returning inside the try still runs the finally that releases the mutex.
                    return (files.Length > 0);
				}

				string perspectiveGuid = GetCurrentPerspectiveID();

				if(windows)
				{
					string fileName = BuildToolWindowFileName(perspectiveGuid,guid);
					result = File.Exists(fileName);
				}
				if(bars)
				{
					string fileName = BuildBarFileName(perspectiveGuid,guid);
					result = result && File.Exists(fileName);
				}
            }
            finally
            {
                if(win32Mutex != null)
                {
                    win32Mutex.ReleaseMutex();
                }
            }

			return result;
		}

		/// <summary>
		/// Finalizes the restore of the window/control state after RestoreLayout().
		/// </summary>
		private void FinalizeToolWindowState(bool lookForStoredLayoutInfo,bool enforceStoredLayoutInfo,IList toolWindows)
		{
			try
			{
				IToolWindowManager twm = ServiceManager.GetInstance().QueryService(ToolWindowManagerService.GUID) as IToolWindowManager;
				if (twm == null)
				{
					return;
				}

				for (int i = 0; i < twm.ToolWindows.Count; i++)
				{
					ENGToolWindow toolWin = twm.ToolWindows.GetAt(i) as ENGToolWindow;
					string id = DFLUtils.GetWindowKey(toolWin);
					// the following info is read from the persisted layout info file ! It will not (!) be 
					// found in the collection of IENGDesktopLayoutInfo3 objects which are collected
					// in the _layoutInfos of this layoutmanager. A layoutinfo just stores one property of a window.
					// There are serveral as IENGDesktopLayoutInfo3 objects for a window.
					ENGToolWindowLayoutInfo layoutInf = null;

					// Windows without a creator only get their Active flag from the stored info.
					if((toolWindows == null) || toolWindows.Contains(toolWin))
					{
						ENGToolWindowCreator toolWinCreator = _frameWindow.WindowManager.WindowCollection[id] as ENGToolWindowCreator;
						if (toolWinCreator != null)
						{
							if (lookForStoredLayoutInfo)
							{
								layoutInf = _layoutInfoManager.GetLayoutInfo(toolWinCreator.Key) as ENGToolWindowLayoutInfo;
							}

							bool active = true;
							if (layoutInf != null)
							{
								if (!_frameWindow.IsWindowRestoreLayoutDone)
								{
                                    if (!layoutInf.IsDocumentWindowFormat)
                                    {
									    toolWinCreator.RealizeLayoutInfo(layoutInf,enforceStoredLayoutInfo);
                                    }
								}
								else if (!_frameWindow.IsWindowFinalizationDone)
								{
									if (layoutInf.IsDocumentWindowFormat)
									{
										toolWinCreator.RealizeLayoutInfo(layoutInf,enforceStoredLayoutInfo);
									}
								}
								else
								{
									toolWinCreator.RealizeLayoutInfo(layoutInf,enforceStoredLayoutInfo);
								}
								active = layoutInf.Active;
							}
							else
							{
								if (toolWin != null)
								{
									active = toolWin.Active;
								}

								// The active state is realized explicitly only when no stored info
								// exists; with info, RealizeLayoutInfo handles it.
								toolWinCreator.RealizeActiveState(active);
							}

							if (active)
							{
								toolWinCreator.MoveToVisibility();
							}
						}
						else
						{
							if (lookForStoredLayoutInfo)
							{
								layoutInf = _layoutInfoManager.GetLayoutInfo(id) as ENGToolWindowLayoutInfo;
							}
							if (layoutInf != null)
							{
								if (toolWin != null)
								{
									toolWin.Active = layoutInf.Active;
								}
							}
						}
					}
				}

				//restore tabstates
				for (int i = 0; i < _frameWindow.WindowManager.WindowCollection.Count; i++)
				{
					ENGToolWindowCreator toolWinCreator = _frameWindow.WindowManager.WindowCollection[i] as ENGToolWindowCreator;
					if (toolWinCreator != null)
					{
						ENGToolWindowLayoutInfo layoutInf = _layoutInfoManager.GetLayoutInfo(toolWinCreator.Key) as ENGToolWindowLayoutInfo;
						if (layoutInf != null)
						{
							toolWinCreator.RealizeTabState(layoutInf);
						}
					}
				}
			}
			catch(Exception ex)
			{
				ExceptionReport.DoReport(ex);
			}
		}
        
        /// <summary>
		/// Finalizes the restore of the ToolWindow state after RestoreLayout().
		/// </summary>
		private void FinalizeToolWinLayout(bool lookForStoredLayoutInfo, bool enforceStoredLayoutInfo, IList toolWindows)
		{
			// Title names are reset before the window state is applied.
			_frameWindow.WindowManager.ResetToolWindowsTitleName();
			FinalizeToolWindowState(lookForStoredLayoutInfo,enforceStoredLayoutInfo,toolWindows);
		}

		private static void FinalizeBarLayout()
		{
		}

		/// <summary>
		/// Finalizes the restore of the window/control state after RestoreLayout().
		/// </summary>
		private void FinalizeLayout(bool lookForStoredLayoutInfo,bool enforceStoredLayoutInfo)
		{
			try
			{
				FinalizeToolWinLayout(lookForStoredLayoutInfo,enforceStoredLayoutInfo,null);
				FinalizeBarLayout();

				if (_workAreaHasChanged)
				{
					_workAreaHasChanged = false;
                    if(GetCurrentPerspectiveID() == GuidHelper.NormalizeGUID(PerspectivesConstants.DefaultPerspectiveID))
                    {
                        ((IDesktopLayoutManager) this).SaveCurrentLayout(_frameWindow.InFullScreenMode ? DefaultFullScreenLayoutID : DefaultLayoutID);
				        ApplyLayoutFromStartSequence();
                    }
				}
			}
			catch(Exception ex)
			{
				ExceptionReport.DoReport(ex);
			}
		}

		internal void FinalizeLayout()
		{
			// Stored infos are consulted only when restoring is enabled, and they are never
			// enforced here.
			FinalizeLayout(ShallRestoreLayout,false);
		}

		/// <summary>
		/// These raisers pass a null sender and fresh EventArgs. They are called from the property
		/// setters and from SavedEventHandler.
		/// </summary>
		internal void FireShowFullMenusChanged()
		{
			if (ShowFullMenusChanged == null)
				return;
			else
				ShowFullMenusChanged(null, new EventArgs());
		}

		internal void FireShowFullMenusOnHoverChanged()
		{
			if (ShowFullMenusOnHoverChanged == null)
				return;
			else
				ShowFullMenusOnHoverChanged(null, new EventArgs());
		}

		internal void FireShowShortcutKeysInToolTipsChanged()
		{
			if (ShowShortcutKeysInToolTipsChanged == null)
				return;
			else
				ShowShortcutKeysInToolTipsChanged(null, new EventArgs());
		}

		internal void FireShowToolTipsChanged()
		{
			if (ShowToolTipsChanged == null)
				return;
			else
				ShowToolTipsChanged(null, new EventArgs());
		}

		internal void FireMenuAnimationChanged()
		{
			if (MenuAnimationChanged == null)
				return;
			else
				MenuAnimationChanged(null, new EventArgs());
		}

		internal void FireRestoreDefaultLayoutChanged()
		{
			if (RestoreDefaultLayoutChanged == null)
				return;
			else
				RestoreDefaultLayoutChanged(null, new EventArgs());
		}

		#region private events
		/// <summary>
		/// Raised through the explicit IDesktopLayoutManager event accessors.
		/// </summary>
		private event LayoutLoadedEventHandler LayoutLoaded;

		private event LayoutLoaded2EventHandler LayoutLoaded2;

		private event LayoutLoadingEventHandler LayoutLoading;

        /// <summary>
		/// Occurs directly after the layout info storage has been emptied. 
        /// This can be used to startup first persist the status of non desktop layout manager intern controlled elements.
		/// </summary>
        internal event EventHandler BeforeLayoutLoaded;

        /// <summary>
		/// Occurs before the layout will be saved. 
        /// This can be used to startup first persist the status of non desktop layout manager intern controlled elements.
		/// </summary>
        internal event EventHandler BeforeLayoutSaved;

        /// <summary>
		/// Occurs after the layout has been saved. 
		/// </summary>
        internal event EventHandler AfterLayoutSaved;

		#region private events

		/// <summary>
		/// Can be fired after all layout events has been written to the persistence.
		/// </summary>
		private event LayoutSavingEventHandler layoutSaving;

		#endregion private events

		/// <summary>
		/// Public change notifications for the menu settings and the restore-default setting.
		/// </summary>
		public event EventHandler RestoreDefaultLayoutChanged;
		public event EventHandler MenuAnimationChanged;
		public event EventHandler ShowFullMenusChanged;
		public event EventHandler ShowFullMenusOnHoverChanged;
		public event EventHandler ShowShortcutKeysInToolTipsChanged;
		public event EventHandler ShowToolTipsChanged;

		#endregion private events

		#region private methods

		/// <summary>
		/// Created on first use from the executing assembly's resources and then reused.
		/// </summary>
		private ResourceManager GetResourceManager()
		{
			if(_resManager == null)
			{
				_resManager = new ResourceManager(
					"Callalor.DDP.EngineeringDesktop.EngineeringDesktopResources",
					Assembly.GetExecutingAssembly());
			}

			return _resManager;
		}

		/// <summary>
		/// msg is a resource key, and the text is shown with the frame manager's title and a Stop
		/// icon.
		/// </summary>
		private void DisplayErrorMessageBox(string msg)
		{
			ResourceManager resManager = GetResourceManager();

			if(resManager != null)
			{
				MessageBox.Show(resManager.GetString(msg),GetMessageBoxTitle(),MessageBoxButtons.OK,MessageBoxIcon.Stop);
			}
		}

		#region layout info persistence

		/// <summary>
		/// Assigns the current document infos to layoutID and drops unbound ones before writing the
		/// XML. The write is skipped when the document folder is not writable.
		/// </summary>
		private void SaveDocumentWindowsLayoutInfo(string layoutID)
		{
			_layoutInfoManager.UpdateDocWinLayoutInfos(layoutID);
			_layoutInfoManager.RemoveUnboundDocWinLayoutInfos(layoutID);
			SaveDocumentWindowsPerspectiveLayoutInfo(GetCurrentPerspectiveID(),_layoutInfoManager);
		}

		/// <summary>
		/// Unlike the document variant, unbound tool window infos are kept.
		/// </summary>
		private void SaveToolWindowsLayoutInfo(string layoutID)
		{
			_layoutInfoManager.UpdateToolWinLayoutInfos(layoutID);
			SaveToolWindowsPerspectiveLayoutInfo(GetCurrentPerspectiveID(),_layoutInfoManager);
		}

		/// <summary>
		/// Overwrites the XML with 4-space indentation. Disposing the XmlTextWriter also closes the
		/// stream writer it wraps.
		/// </summary>
		private void SaveToolWindowsPerspectiveLayoutInfo(string perspectiveGuid,ENGLayoutInfoManager engLayoutInfoManager)
		{
			string fileName = BuildToolWindowsLayoutInfoFileName(perspectiveGuid);
			StreamWriter streamWriter = File.CreateText(fileName);
			using(XmlTextWriter xmlWriter = new XmlTextWriter(streamWriter))
			{
				xmlWriter.Formatting = System.Xml.Formatting.Indented;
				xmlWriter.Indentation = 4;
				engLayoutInfoManager.SaveStateInfo(xmlWriter,ENGLayoutInfoManager.LayoutType.ToolWindow);
			}
		}

		/// <summary>
		/// The write is skipped when there is no file name (the project folder is not writable) or
		/// when the file itself cannot be saved.
		/// </summary>
		private void SaveDocumentWindowsPerspectiveLayoutInfo(string perspectiveGuid,ENGLayoutInfoManager engLayoutInfoManager)
		{
			string fileName = BuildDocumentWindowsLayoutInfoFileName(perspectiveGuid);
			if(!string.IsNullOrEmpty(fileName))
			{
				FileUserRights fileRights = new FileUserRights(fileName,false);
				if(fileRights.CanSaveFile)
				{
					StreamWriter streamWriter = File.CreateText(fileName);
					using(XmlTextWriter xmlWriter = new XmlTextWriter(streamWriter))
					{
						xmlWriter.Formatting = System.Xml.Formatting.Indented;
						xmlWriter.Indentation = 4;
						engLayoutInfoManager.SaveStateInfo(xmlWriter,ENGLayoutInfoManager.LayoutType.DocumentWindow);
					}
				}
			}
		}

		#endregion layout info persistence

		#region bar layout persistence

		/// <summary>
		/// Rebuilds the structured layer from scratch with change handling on, then recreates the
		/// bar GUI with default flags. Returns false on any exception.
		/// </summary>
		private bool CreateDefaultBarLayout()
		{
			try
			{
				StructuredLayerRoot root = StructuredLayerRoot.GetInstance();
				root.ResetContainers();
				StructuredLayerCreator creator = new StructuredLayerCreator(root);
				creator.Create();
				root.HandleChanges = true;

				IActionCreator actionCreator = _frameWindow.GuiBarManager;
				actionCreator.Create(false,GUICreatorFlags.Default);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Builds a fresh structure with change handling off, deserializes the file, merges the
		/// two, and makes the loaded root the shared instance. HandleChanges is switched back on by
		/// LoadBarLayout after the GUI is recreated. Returns false on any exception, including a
		/// missing or corrupt file.
		/// </summary>
		private static bool LoadBarLayoutFromFile(string fileName)
		{
			try
			{
				StructuredLayerRoot root = StructuredLayerRoot.GetInstance();
				root.ResetContainers();
				root.HandleChanges = false;
				StructuredLayerCreator creator = new StructuredLayerCreator(root);
				creator.Create();

				StructuredLayerDeserializer deserializer = new StructuredLayerDeserializer();
				StructuredLayerRoot loadedRoot = deserializer.Deserialize(fileName);
				StructuredLayerMerger merger = new StructuredLayerMerger(root,loadedRoot);
				merger.Merge();
				StructuredLayerRoot.ExchangeInstance(loadedRoot);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Fallback chain for bars: requested file, bak copy of the last layout, default layout,
		/// then an empty generated structure with a warning. Each file that fails to load is
		/// deleted. A successful load of the last layout is copied to its bak file, for example
		/// DotNetBarLayoutSF_LastLayout.bin to DotNetBarLayoutSF_LastLayoutbak.bin. With no file at
		/// all, the default bar layout is created and state is Reset.
		/// </summary>
		private bool LoadBarLayout(string layoutID,ref RestoreLayoutState state)
		{
			string perspectiveGuid = GetCurrentPerspectiveID();
			string fileName = BuildBarFileName(perspectiveGuid,layoutID);
			try
			{
				bool success = true;
				bool fileFound = false;

				if(!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
				{
					fileFound = true;
					success = LoadBarLayoutFromFile(fileName);
					if(success)
					{
						state = RestoreLayoutState.Success;
						if(layoutID == FrameLastLayoutID)
						{
							File.Copy(fileName,GetSavedLastLayoutFileName(fileName),true);
						}
					}
					else
					{
						File.Delete(fileName);
					}
				}

				// The last-successful fallback is tried only outside startup, perspective
				// activation, screen change and MDI switch.
				bool tryLastSuccessful = !_frameWindow.IsInStartUpSequence && !_activatingPerspectiveRunning && !_screenChangeLayoutRunning && !_mdiSwitchLayoutRunning;
				if(fileFound && !success && tryLastSuccessful)
				{
					// try the last successfully loaded layout
					string lastFileName = GetSavedLastLayoutFileName(BuildBarFileName(perspectiveGuid,FrameLastLayoutID));
					// The bak file of the normal last layout is used here whatever layoutID or
					// screen mode was requested.
					if(!string.IsNullOrEmpty(lastFileName) && File.Exists(lastFileName))
					{
						success = LoadBarLayoutFromFile(lastFileName);
						if(success)
						{
							state = RestoreLayoutState.LastSuccessful;
							DisplayErrorMessageBox("LoadBarHasLoadedLastSuccessfulMsg");
						}
						else
						{
							File.Delete(lastFileName);
						}
					}
				}

				if(fileFound && !success)
				{
					// try the default layout
					string defaultFileName = BuildBarFileName(perspectiveGuid,DefaultLayoutID);
					if(!string.IsNullOrEmpty(defaultFileName) && File.Exists(defaultFileName))
					{
						success = LoadBarLayoutFromFile(defaultFileName);
						if(success)
						{
							state = RestoreLayoutState.Default;
							DisplayErrorMessageBox("LoadBarHasLoadedDefaultMsg");
						}
						else
						{
							File.Delete(defaultFileName);
						}
					}
				}

				if(fileFound)
				{
					if(!success)
					{
						DisplayErrorMessageBox("LoadBarWillNotLoadMsg");
						StructuredLayerRoot root = StructuredLayerRoot.GetInstance();
						root.ResetContainers();
						root.HandleChanges = false;
						StructuredLayerCreator creator = new StructuredLayerCreator(root);
						creator.Create();
						state = RestoreLayoutState.Reset;
					}

					IActionCreator actionCreator = _frameWindow.GuiBarManager;
					GUICreatorFlags flags = GUICreatorFlags.Default;
					// Outside startup the GUI is recreated with the Refresh flag, so existing bars
					// are updated.
					if(!_frameWindow.IsInStartUpSequence)
					{
						flags |= GUICreatorFlags.Refresh;
					}
					actionCreator.Create(false,flags);
					StructuredLayerRoot.GetInstance().HandleChanges = true;
				}
				else if(CreateDefaultBarLayout())
				{
					state = RestoreLayoutState.Reset;
				}
				else
				{
					return false;
				}
				return true;
			}
			catch(Exception ex)
			{
				ExceptionReport.DoReport(ex);
				return false;
			}
		}

		/// <summary>
		/// Allowed only during startup; otherwise it throws. It writes a freshly created default
		/// bar structure together with the document window binary and its XML info under layoutId.
		/// No tool window binary or tool window info is written here.
		/// </summary>
		internal void SaveDefaultLayout(string layoutId)
		{
			if(!_frameWindow.IsInStartUpSequence)
			{
				throw new Exception("This method can be called only from startup sequence for the default perspective!");
			}

			Mutex win32Mutex = null;
			try
			{
				win32Mutex = SynchronizeLayoutFileAccess();
				_layoutInfoManager.ClearInfoForPerspective(GetCurrentPerspectiveID());
				CreateDefaultBarLayout();

				if(BeforeLayoutSaved != null)
				{
					BeforeLayoutSaved(this,EventArgs.Empty);
				}

				SaveBarLayout(layoutId);
				SaveDocWinLayout(layoutId);
				SaveDocumentWindowsLayoutInfo(layoutId);

				if(AfterLayoutSaved != null)
				{
					AfterLayoutSaved(this,EventArgs.Empty);
				}

				CheckSaveWorkAreaInfo(layoutId);
			}
			catch(Exception ex)
			{
				throw new DesktopLayoutManagerException(ex);
			}
			finally
			{
				if(win32Mutex != null)
				{
					win32Mutex.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// Deletes the old file first, then serializes the current shared structured root.
		/// </summary>
		private void SaveBarLayout(string layoutID)
		{
			string perspectiveGuid = GetCurrentPerspectiveID();
			string fileName = BuildBarFileName(perspectiveGuid,layoutID);
			if(File.Exists(fileName))
			{
				File.Delete(fileName);
			}

			StructuredLayerSerializer serializer = new StructuredLayerSerializer();
			serializer.Serialize(fileName,StructuredLayerRoot.GetInstance());
		}

		#endregion bar layout persistence

		#region file name building

		/// <summary>
		/// Returns &lt;layoutDir&gt;\&lt;perspectiveGuid&gt;\&lt;prefix&gt;&lt;name&gt;&lt;ext&gt;,
		/// creating the perspective folder. Example: bar file for the last layout in perspective P
		/// gives &lt;dir&gt;\P\DotNetBarLayoutSF_LastLayout.bin. Any other guid uses its normalized
		/// text as name. perspectiveGuid itself is not normalized here.
		/// </summary>
		private string BuildPersistFileName(string perspectiveGuid, string layoutGuid,string prefix,string ext,string layoutDir)
		{
            // make sure the directory exists
            string dir = System.IO.Path.Combine(layoutDir,perspectiveGuid);

            if(!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);	
			}

			string tag = GetNameFromLayoutID(layoutGuid);

			string baseName = prefix + tag + ext;
            baseName = System.IO.Path.Combine(dir,baseName);

			return baseName;
		}

		private string BuildBarFileName(string perspectiveGuid, string layoutGuid)
		{
			return BuildPersistFileName(perspectiveGuid,layoutGuid,BarLayoutFileNamePrefix,BarLayoutFileNameExt,_layoutDirectory);
		}

		private string BuildToolWindowFileName(string perspectiveGuid, string layoutGuid)
		{
			return BuildPersistFileName(perspectiveGuid,layoutGuid,ToolWinLayoutFileNamePrefix,WinLayoutFileNameExt,_layoutDirectory);
		}

		#endregion file name building

		#region ToolWindow layout persistence

		/// <summary>
		/// Returns the docking manager's result, which LoadToolWinLayout uses to choose its
		/// fallbacks.
		/// </summary>
		private bool LoadToolWinLayoutFromFile(string fileName)
		{
			// To be truely compatible with ToolStudio2.2 solid view window layout, we have to remove extension from file name
			// because SidePane will automatically append extension
            fileName = PrepareFileNameForSerializer(fileName);

			AppStateSerializer serializer = new AppStateSerializer(WinLayoutSerializeMode, fileName);
			return _frameWindow.WindowManager.DockingManager.ENGLoadDockState(serializer);
		}

		/// <summary>
		/// Loads one window's dock state from its own file. Only windows with a creator that have
		/// docking enabled are handled, and only when the file exists. The per-window folder is
		/// created even when no file is found.
		/// </summary>
		private void LoadToolWinLayoutFromFile(string layoutID, DesktopObject toolWindow)
		{
			if(toolWindow == null)
			{
				return;
			}

			string id = DFLUtils.GetWindowKey(toolWindow);
			ENGToolWindowCreator toolWinCreator = _frameWindow.WindowManager.WindowCollection[id] as ENGToolWindowCreator;

			if(toolWinCreator == null)
			{
				return;
			}
			if(_frameWindow.WindowManager.DockingManager.ENGGetEnableDocking(toolWinCreator.ToolWindow))
			{
				string fileName = GetWindowSerialFileName(layoutID,id,true);

				if(File.Exists(fileName))
				{
					// To be truely compatible with ToolStudio2.2 solid view window layout, we have to remove extension from file name
					// because SidePane will automatically append extension
                    fileName = PrepareFileNameForSerializer(fileName);

					AppStateSerializer serializer = new AppStateSerializer(WinLayoutSerializeMode, fileName);
					_frameWindow.WindowManager.DockingManager.ENGLoadDockState(serializer, toolWinCreator.ToolWindow);
				}
			}
		}

		/// <summary>
		/// Applies dock states from an in-memory serializer to each listed window that has a
		/// creator, in list order. Nothing is done when either argument is null.
		/// </summary>
		private void LoadToolWinLayoutFromSer(AppStateSerializer ser,IList toolWindows)
		{
			if (ser == null || toolWindows == null)
			{
				return;
			}

			// restore in order to increase speed and prevent a browser window docked onto another window to steal the rest of it in the dockingManger
			for(int i = 0;i < toolWindows.Count;i++)
			{
				ENGToolWindow toolWin = toolWindows[i] as ENGToolWindow;
				string id = DFLUtils.GetWindowKey(toolWin);
				ENGToolWindowCreator toolWinCreator = _frameWindow.WindowManager.WindowCollection[id] as ENGToolWindowCreator;

				if(toolWinCreator != null)
				{
					Control content = toolWinCreator.ToolWindow;
					_frameWindow.WindowManager.DockingManager.ENGLoadDockState(ser,content);
				}
			}
		}

		/// <summary>
		/// PersistNow runs only when the docking manager reports a successful save, so a failed
		/// save leaves no file; the caller has already deleted the old one.
		/// </summary>
		private void SaveToolWinLayoutInFile(string fileName)
		{
			// To be truely compatible with ToolStudio2.2 solid view window layout, we have to remove extension from file name
			// because SidePane will automatically append extension
			fileName = PrepareFileNameForSerializer(fileName);

			AppStateSerializer serializer = new AppStateSerializer(WinLayoutSerializeMode, fileName);
            if(_frameWindow.WindowManager.DockingManager.ENGSaveDockState(serializer))
            {
                serializer.PersistNow();
            }
		}

		/// <summary>
		/// Mirrors the per-window load: only docking-enabled windows with a creator are written,
		/// each to its own file.
		/// </summary>
		private void SaveToolWinLayoutInFile(string layoutID, DesktopObject toolWindow)
		{
			if (toolWindow == null)
			{
				return;
			}

			string id = DFLUtils.GetWindowKey(toolWindow);
			ENGToolWindowCreator toolWinCreator = _frameWindow.WindowManager.WindowCollection[id] as ENGToolWindowCreator;

			if (toolWinCreator == null)
			{
				return;
			}

			if(_frameWindow.WindowManager.DockingManager.ENGGetEnableDocking(toolWinCreator.ToolWindow))
			{
				string fileName = GetWindowSerialFileName(layoutID,id,true);

				if(File.Exists(fileName))  
				{
					File.Delete(fileName); // delete file so serializer always makes compression
				}

				// To be truely compatible with ToolStudio2.2 solid view window layout, we have to remove extension from file name
				// because SidePane will automatically append extension
                fileName = PrepareFileNameForSerializer(fileName);

				AppStateSerializer serializer = new AppStateSerializer(WinLayoutSerializeMode, fileName);
				_frameWindow.WindowManager.DockingManager.ENGSaveDockState(serializer, toolWinCreator.ToolWindow);

				serializer.PersistNow();
			}
		}

		/// <summary>
		/// The in-memory serializer (default mode, no file name) is created only when at least one
		/// window qualifies; otherwise null is returned.
		/// </summary>
		private AppStateSerializer SaveToolWinLayoutInSer(IList toolWindows)
		{
			AppStateSerializer ser = null;
			if (toolWindows == null)
			{
				return ser;
			}

			for(int i = 0;i < toolWindows.Count;i++)
			{
				ENGToolWindow toolWin = toolWindows[i] as ENGToolWindow;
				string id = DFLUtils.GetWindowKey(toolWin);
				ENGToolWindowCreator toolWinCreator = _frameWindow.WindowManager.WindowCollection[id] as ENGToolWindowCreator;

				if(toolWinCreator != null && _frameWindow.WindowManager.DockingManager.ENGGetEnableDocking(toolWinCreator.ToolWindow))
				{
					if (ser == null)
					{
						ser = new AppStateSerializer(default(SerializeMode), null);
					}

					_frameWindow.WindowManager.DockingManager.ENGSaveDockState(ser, toolWinCreator.ToolWindow);
				}
			}

			return ser;
		}

		/// <summary>
		/// Skipped during startup. For every tool window, the info stored for (layoutID, window
		/// key) is looked up, and only a tool window info marked Active forces the window to be
		/// created.
		/// </summary>
		private void CheckPreCondForLoadToolWinLayout(string layoutID)
		{
			if(_frameWindow.IsInStartUpSequence)
			{
				return;
			}

			IToolWindowManager twm = ServiceManager.GetInstance().QueryService(ToolWindowManagerService.GUID) as IToolWindowManager;
			if(twm == null)
			{
				return;
			}

			IToolWindowList toolWindowList = twm.ToolWindows;
			if(toolWindowList != null)
			{
				for(int i = 0;i < toolWindowList.Count;i++)
				{
					ENGToolWindow toolWin = toolWindowList.GetAt(i) as ENGToolWindow;
					if(toolWin != null)
					{
						string id = DFLUtils.GetWindowKey(toolWin);
						ENGLayoutInfo info = _layoutInfoManager.GetLayoutInfo(layoutID,id);
						if(info != null)
						{
							// active tool windows have to exist before the layout is loaded
							ENGToolWindowLayoutInfo toolWinInfo = info as ENGToolWindowLayoutInfo;
							if(toolWinInfo != null && toolWinInfo.Active)
							{
								toolWin.EnforceCreate();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Inserts "bak" before the extension: "...\ToolWindowLayoutSF_LastLayout.bin" becomes
		/// "...\ToolWindowLayoutSF_LastLayoutbak.bin". The folder and name are joined with a
		/// literal backslash.
		/// </summary>
		private static string GetSavedLastLayoutFileName(string fileName)
		{
			string extension = System.IO.Path.GetExtension(fileName);
			return System.IO.Path.GetDirectoryName(fileName) + "\\" + System.IO.Path.GetFileNameWithoutExtension(fileName) + "bak" + extension;
		}

		/// <summary>
		/// With an explicit window list, only those windows' files are loaded, and true is returned
		/// without touching state. Otherwise it follows the same chain as bars. A failing file is
		/// first retried after reinitializing the docking manager, and the primary and default
		/// failures also delete their tool window infos. The final reset replays recorded
		/// operations. With no file at all, true is returned and state is left unchanged.
		/// </summary>
		private bool LoadToolWinLayout(string layoutID,IList toolWindows,ref RestoreLayoutState state)
		{
			CheckPreCondForLoadToolWinLayout(layoutID);

			if(toolWindows != null)
			{
				for(int i = 0;i < toolWindows.Count;i++)
				{
					LoadToolWinLayoutFromFile(layoutID,toolWindows[i] as ENGToolWindow);
				}
				return true;
			}

			try
			{
				string perspectiveGuid = GetCurrentPerspectiveID();
				string fileName = BuildToolWindowFileName(perspectiveGuid,layoutID);
				bool success = true;
				bool fileFound = false;

				if(!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
				{
					// RestoringLayout is set only when a file is found. The finally always clears
					// it and reapplies the frame style, even after an exception.
					_frameWindow.WindowManager.RestoringLayout = true;
					success = LoadToolWinLayoutFromFile(fileName);
					fileFound = true;
					if(success)
					{
						state = RestoreLayoutState.Success;
						if(layoutID == FrameLastLayoutID)
						{
							File.Copy(fileName,GetSavedLastLayoutFileName(fileName),true);
						}
					}
					else
					{
						File.Delete(fileName);
						_layoutInfoManager.DeleteToolWinLayoutInfos(layoutID);
					}
				}

				bool tryLastSuccessful = !_frameWindow.IsInStartUpSequence && !_activatingPerspectiveRunning && !_screenChangeLayoutRunning && !_mdiSwitchLayoutRunning;
				if(fileFound && !success && tryLastSuccessful)
				{
					// try the last successfully loaded layout
					string lastFileName = GetSavedLastLayoutFileName(BuildToolWindowFileName(perspectiveGuid,FrameLastLayoutID));
					if(!string.IsNullOrEmpty(lastFileName) && File.Exists(lastFileName))
					{
						success = LoadToolWinLayoutFromFile(lastFileName);
						if(success)
						{
							state = RestoreLayoutState.LastSuccessful;
							DisplayErrorMessageBox("LoadToolWindowHasLoadedLastSuccessfulMsg");
						}
						else
						{
							// A failed load can leave the docking manager half-loaded, so it is
							// reinitialized before the same file is tried once more.
							_frameWindow.ReinitializeDockingManager(true);
							success = LoadToolWinLayoutFromFile(lastFileName);
							if(!success)
							{
								File.Delete(lastFileName);
							}
						}
					}
				}

				if(fileFound && !success)
				{
					// try the default layout
					string defaultFileName = BuildToolWindowFileName(perspectiveGuid,DefaultLayoutID);
					if(!string.IsNullOrEmpty(defaultFileName) && File.Exists(defaultFileName))
					{
						success = LoadToolWinLayoutFromFile(defaultFileName);
						if(success)
						{
							state = RestoreLayoutState.Default;
							DisplayErrorMessageBox("LoadToolWindowHasLoadedDefaultMsg");
						}
						else
						{
							_frameWindow.ReinitializeDockingManager(true);
							success = LoadToolWinLayoutFromFile(defaultFileName);
							if(!success)
							{
								File.Delete(defaultFileName);
								_layoutInfoManager.DeleteToolWinLayoutInfos(DefaultLayoutID);
							}
						}
					}
				}

				if(fileFound && !success)
				{
					DisplayErrorMessageBox("LoadToolWindowWillNotLoadMsg");
					success = ResetToolWindowLayout(true);
					if(success)
					{
						_frameWindow.WindowManager.RedoActiveState();
						state = RestoreLayoutState.Reset;
					}
				}

				return success;
			}
			finally
			{
				_frameWindow.WindowManager.ApplyFrameStyle(((IDesktopFrameManager)_frameWindow.DesktopFrameManager).FrameStyle);
				_frameWindow.WindowManager.RestoringLayout = false;
			}
		}

		/// <summary>
		/// true means the save can be skipped. That holds only when the frame is not closing, the
		/// file exists and the info manager reports no tool window change, so closing always forces
		/// a write.
		/// </summary>
		private bool OptimizedSaveToolWinLayout(string perspectiveGuid,string layoutID)
		{
			if(_frameWindow.IsFrameClosing())
			{
				return false;
			}

			string fileName = BuildToolWindowFileName(perspectiveGuid,layoutID);
			if(!File.Exists(fileName))
			{
				return false;
			}

			// nothing to save if the tool windows have not changed
			bool changed = false;
			if(!_layoutInfoManager.CheckForToolWinChange(layoutID,false,ref changed))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// An explicit list writes only per-window files. A full save deletes the old layout file
		/// before writing, unless the optimization reports that nothing changed.
		/// </summary>
		private void SaveToolWinLayout(string layoutID,IList toolWindows)
		{
			if(toolWindows != null)
			{
				for(int i = 0;i < toolWindows.Count;i++)
				{
					SaveToolWinLayoutInFile(layoutID,toolWindows[i] as ENGToolWindow);
				}
				return;
			}

			string perspectiveGuid = GetCurrentPerspectiveID();
			if(OptimizedSaveToolWinLayout(perspectiveGuid,layoutID))
			{
				return;
			}

			string fileName = BuildToolWindowFileName(perspectiveGuid,layoutID);
			if(File.Exists(fileName))
			{
				File.Delete(fileName);
			}
			SaveToolWinLayoutInFile(fileName);
		}

		#endregion ToolWindow layout persistence

		#region document window layout persistence

        /// <summary>
        /// null when the document folder is not writable; callers then skip the file.
        /// </summary>
        private string BuildDocumentWindowFileName(string perspectiveGuid,string guid)
        {
            // if there is no document window layout dir we simply do nothing
            string windowsLayoutDir = GetDocumentWindowsLayoutDir();
            if(windowsLayoutDir != null)
            {
                return BuildPersistFileName(perspectiveGuid,guid,DocWinLayoutFileNamePrefix,WinLayoutFileNameExt,windowsLayoutDir);
            }

            return null;
        }

        /// <summary>
        /// Returns the tabbed MDI manager's result, which drives the fallback chain in
        /// LoadDocWinLayout.
        /// </summary>
        private bool LoadDocWinLayoutFromFile(string fileName)
        {
            // To be truely compatible with ToolStudio2.2 solid view window layout, we have to remove extension from file name
            // because SidePane will automatically append extension
            fileName = PrepareFileNameForSerializer(fileName);

            AppStateSerializer serializer = new AppStateSerializer(WinLayoutSerializeMode,fileName);
            return _frameWindow.WindowManager.TabbedMDIManager.ENGLoadTabGroupStates(serializer);
        }

        /// <summary>
        /// As for tool windows, PersistNow runs only after a successful save of the tab group
        /// states.
        /// </summary>
        private void SaveDocWinLayoutInFile(string fileName)
        {
            // To be truely compatible with ToolStudio2.2 solid view window layout, we have to remove extension from file name
            // because SidePane will automatically append extension
            fileName = PrepareFileNameForSerializer(fileName);

            AppStateSerializer serializer = new AppStateSerializer(WinLayoutSerializeMode,fileName);
            if(_frameWindow.WindowManager.TabbedMDIManager.ENGSaveTabGroupStates(serializer))
            {
                serializer.PersistNow();
            }
        }

		/// <summary>
		/// true means the load is skipped: there are no tab group hosts yet, or the stored infos
		/// report no document window change.
		/// </summary>
		private bool OptimizedLoadDocWinLayout(string layoutID)
		{
			if(_frameWindow.WindowManager.TabbedMDIManager.TabGroupHosts.Length == 0)
			{
				return true;
			}

			if(!_layoutInfoManager.CheckForDocWinChange(layoutID))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// An empty layoutID uses _layoutID. With checkMdiState set, the frame switches to the
		/// stored MDI state when that state equals IsTabbedMDI, which means MdiState is stored as
		/// the inverse of IsTabbedMDI. Non-VSNet styles have no tab groups to load and return true.
		/// The fallbacks match the tool window chain, but files are deleted only when writable, and
		/// a failed retry resets the tab manager.
		/// </summary>
		internal bool LoadDocWinLayout(string layoutID,bool checkMdiState,ref RestoreLayoutState state)
		{
			if(string.IsNullOrEmpty(layoutID))
			{
				layoutID = _layoutID;
			}

			if(checkMdiState)
			{
				GeneralDocumentWindowLayoutData generalInfo = _layoutInfoManager.GetGeneralDocumentWindowInfo(layoutID);
				if(generalInfo != null && generalInfo.MdiState != !_frameWindow.WindowManager.IsTabbedMDI)
				{
					_frameWindow.WindowManager.SetMDIStyle(generalInfo.MdiState);
				}
			}

			IDocumentWindowManager docManager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as IDocumentWindowManager;
			if(docManager != null && docManager.MDIStyle != DocumentWindowMDIStyle.VSNet)
			{
				return true;
			}

			Mutex win32Mutex = null;
			try
			{
				// Callers such as RestoreLayout already hold this mutex. A Mutex can be acquired
				// again by its owning thread, and each acquisition is balanced by its own release.
				win32Mutex = SynchronizeLayoutFileAccess();
				bool success = true;
				if(OptimizedLoadDocWinLayout(layoutID))
				{
					return true;
				}

				string perspectiveGuid = GetCurrentPerspectiveID();
				string fileName = BuildDocumentWindowFileName(perspectiveGuid,layoutID);
				bool fileFound = false;

				if(!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
				{
					success = LoadDocWinLayoutFromFile(fileName);
					fileFound = true;
					if(success)
					{
						state = RestoreLayoutState.Success;
						if(layoutID == FrameLastLayoutID)
						{
							File.Copy(fileName,GetSavedLastLayoutFileName(fileName),true);
						}
					}
					else
					{
						FileUserRights fileRights = new FileUserRights(fileName,false);
						if(fileRights.CanSaveFile)
						{
							File.Delete(fileName);
						}
						_layoutInfoManager.DeleteDocWinLayoutInfos(layoutID);
					}
				}

				bool tryLastSuccessful = !_frameWindow.IsInStartUpSequence && !_activatingPerspectiveRunning && !_screenChangeLayoutRunning && !_mdiSwitchLayoutRunning;
				if(fileFound && !success && tryLastSuccessful)
				{
					// try the last successfully loaded layout
					string lastFileName = GetSavedLastLayoutFileName(BuildDocumentWindowFileName(perspectiveGuid,FrameLastLayoutID));
					if(!string.IsNullOrEmpty(lastFileName) && File.Exists(lastFileName))
					{
						success = LoadDocWinLayoutFromFile(lastFileName);
						if(success)
						{
							state = RestoreLayoutState.LastSuccessful;
							DisplayErrorMessageBox("LoadDocWindowHasLoadedLastSuccessfulMsg");
						}
						else
						{
							ResetDocWindowLayout();
							success = LoadDocWinLayoutFromFile(lastFileName);
							if(!success)
							{
								File.Delete(lastFileName);
							}
						}
					}
				}

				if(fileFound && !success)
				{
					// try the default layout
					string defaultFileName = BuildDocumentWindowFileName(perspectiveGuid,DefaultLayoutID);
					if(!string.IsNullOrEmpty(defaultFileName) && File.Exists(defaultFileName))
					{
						success = LoadDocWinLayoutFromFile(defaultFileName);
						if(success)
						{
							state = RestoreLayoutState.Default;
							// Falling back to the default layout is expected for a project without
							// its own file, so the message is not shown during a project load.
							if(!_projectLoadLayoutRunning)
							{
								DisplayErrorMessageBox("LoadDocumentWindowHasLoadedDefaultMsg");
							}
						}
						else
						{
							FileUserRights defaultFileRights = new FileUserRights(defaultFileName,false);
							if(defaultFileRights.CanSaveFile)
							{
								File.Delete(defaultFileName);
							}
							_layoutInfoManager.DeleteDocWinLayoutInfos(DefaultLayoutID);
						}
					}
				}

				if(fileFound && !success)
				{
					DisplayErrorMessageBox("LoadDocumentWindowWillNotLoadMsg");
					success = ResetDocWindowLayout();
					if(success)
					{
						state = RestoreLayoutState.Reset;
					}
				}

				return success;
			}
			finally
			{
				if(win32Mutex != null)
				{
					win32Mutex.ReleaseMutex();
				}
				// Runs on every path, including the early returns from the optimization check.
				_frameWindow.WindowManager.TabbedMDIManager.UpdateActiveTabHost();
			}
		}

		/// <summary>
		/// Returns true (skip) for non-VSNet styles, which have no tab groups. While the frame is
		/// closing, or when no file exists yet, it returns false so a write happens. Otherwise the
		/// save is skipped unless the document infos changed.
		/// </summary>
		private bool OptimizedSaveDocWinLayout(string layoutID)
		{
			IDocumentWindowManager docManager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as IDocumentWindowManager;
			if(docManager != null && docManager.MDIStyle != DocumentWindowMDIStyle.VSNet)
			{
				return true;
			}

			if(_frameWindow.IsFrameClosing())
			{
				return false;
			}

			string perspectiveGuid = GetCurrentPerspectiveID();
			string fileName = BuildDocumentWindowFileName(perspectiveGuid,layoutID);
			if(fileName == null || !File.Exists(fileName))
			{
				return false;
			}

			if(!_layoutInfoManager.CheckForDocWinChange(layoutID))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Does nothing during a project load, so the file just read is not overwritten. The infos
		/// are assigned to layoutID before the binary is written, and writing needs save rights on
		/// the file.
		/// </summary>
		internal void SaveDocWinLayout(string layoutID)
		{
			if(_projectLoadLayoutRunning)
			{
				return;
			}

			if(string.IsNullOrEmpty(layoutID))
			{
				layoutID = _layoutID;
			}

			if(OptimizedSaveDocWinLayout(layoutID))
			{
				return;
			}

			_layoutInfoManager.UpdateDocWinLayoutInfos(layoutID);
			string fileName = BuildDocumentWindowFileName(GetCurrentPerspectiveID(),layoutID);
			if(fileName != null)
			{
				FileUserRights fileRights = new FileUserRights(fileName,false);
				if(fileRights.CanSaveFile)
				{
					if(File.Exists(fileName))
					{
						File.Delete(fileName);
					}
					SaveDocWinLayoutInFile(fileName);
				}
			}
		}

		#endregion document window layout persistence

		#region initialization and helpers

		/// <summary>
		/// Every layout file operation on one desktop shares the named system mutex
		/// "ENGLayoutFileMutex_&lt;desktop id&gt;", also across processes; for desktop D1 the name
		/// is "ENGLayoutFileMutex_D1". Initial ownership is granted only when this call creates the
		/// mutex, so an existing mutex is waited on with WaitOne. The caller must call ReleaseMutex
		/// on the same thread.
		/// </summary>
		private static Mutex SynchronizeLayoutFileAccess()
		{
			bool createdNew;
			StringBuilder mutexName = new StringBuilder("ENGLayoutFileMutex");
			mutexName.Append("_");
			mutexName.Append(MultiDesktopServiceInstancesManager.GetCurrentDesktopId());

			Mutex win32Mutex = new Mutex(true,mutexName.ToString(),out createdNew);
			if(!createdNew)
			{
				win32Mutex.WaitOne();
			}
			return win32Mutex;
		}

		/// <summary>
		/// Creates the info manager and fills it under the mutex from
		/// &lt;_layoutDirectory&gt;\&lt;perspective&gt;. For document windows this is the
		/// non-project location, not GetDocumentWindowsLayoutDir. Reading is skipped entirely when
		/// all layout files are going to be deleted.
		/// </summary>
		private void CreateLayoutInfoManager()
		{
			_layoutInfoManager = new ENGLayoutInfoManager();
			if(_deleteAllDesktopLayoutFiles)
			{
				return;
			}

			string perspectiveID = GetCurrentPerspectiveID();
			Mutex win32Mutex = null;
			try
			{
				win32Mutex = SynchronizeLayoutFileAccess();
				if(!string.IsNullOrEmpty(perspectiveID))
				{
					string perspDir = System.IO.Path.Combine(_layoutDirectory,perspectiveID);
					string fileName = System.IO.Path.Combine(perspDir,DocWindowsLayoutInfoFileName);
					_layoutInfoManager.ReadDocumentWindowsStateInfo(fileName);
					fileName = System.IO.Path.Combine(perspDir,ToolWindowsLayoutInfoFileName);
					_layoutInfoManager.ReadToolWindowsStateInfo(fileName);
				}
			}
			finally
			{
				if(win32Mutex != null)
				{
					win32Mutex.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// Subscribes once. The application manager service must exist, because its Events property
		/// is used at once.
		/// </summary>
		private void InitDesktopAppManager()
		{
			if(_desktopApplicationManager == null)
			{
				_desktopApplicationManager = ServiceManager.GetInstance().QueryService(DesktopApplicationManagerService.GUID) as IDesktopApplicationManager;
				_desktopApplicationManager.Events.DesktopApplicationLoading += new DesktopApplicationLoadingEventHandler(DesktopApplicationLoadingEventHandler);
				_desktopApplicationManager.Events.DesktopApplicationLoaded += new DesktopApplicationLoadedEventHandler(DesktopApplicationLoadedEventHandler);
			}
		}

		private void DeleteLayout(string perspGuid,string layoutGuid)
		{
			DeleteBarLayoutFile(perspGuid,layoutGuid);
			DeleteToolWindowLayoutFile(perspGuid,layoutGuid);
			DeleteDocumentWindowLayoutFile(perspGuid,layoutGuid);
		}

		/// <summary>
		/// For each desktop folder under DesktopsDirectoryPath, its LayoutDirectory subfolder is
		/// removed recursively. The message is shown only if at least one folder was deleted, and
		/// errors are reported, not thrown.
		/// </summary>
		private void DeleteAllDesktopLayoutFiles()
		{
			try
			{
				IConfigurationFileManager configManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
				if(configManager != null)
				{
					string desktopsDir = configManager.DesktopsDirectoryPath;
					string layoutDir = configManager.LayoutDirectory;
					bool deleted = false;

					if(Directory.Exists(desktopsDir))
					{
						foreach(string desktopDir in Directory.GetDirectories(desktopsDir))
						{
							string desktopLayoutDir = System.IO.Path.Combine(desktopDir,layoutDir);
							if(Directory.Exists(desktopLayoutDir))
							{
								Directory.Delete(desktopLayoutDir,true);
								deleted = true;
							}
						}
					}

					if(deleted)
					{
						DisplayErrorMessageBox("DeleteAllDesktopLayoutFilesMsg");
					}
				}
			}
			catch(Exception ex)
			{
				ExceptionReport.DoReport(ex);
			}
		}

		/// <summary>
		/// The layout root comes from the configuration file manager, which must exist. A
		/// non-default configuration gets its own subfolder, so configurations do not share layout
		/// files.
		/// </summary>
		private void PrepareLayoutDirectory()
		{
			IConfigurationFileManager configManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
			if(configManager == null)
			{
				throw new DDPApplicationException("IConfigurationFileManager not available !");
			}

			_layoutDirectory = configManager.LayoutDirectoryPath;
			if(!DFLFrameWindow.StartedWithDefaultConfiguration)
			{
				_layoutDirectory = System.IO.Path.Combine(_layoutDirectory,DFLFrameWindow.DesktopConfigurationName);
			}

			if(!Directory.Exists(_layoutDirectory))
			{
				Directory.CreateDirectory(_layoutDirectory);
			}
		}

		/// <summary>
		/// The testApplyLayoutFromStartSequence switch forces this to fail, which exercises the
		/// ignore-on-next-start path. A cached guid becomes _layoutID and is cleared, so the bar
		/// restore below is not skipped as a cached request. Tool windows are restored when their
		/// file exists. Bars are restored when theirs exists; otherwise, or with restoring
		/// disabled, the default bar layout is created.
		/// </summary>
		private bool ApplyLayoutFromStartSequenceSub2()
		{
			try
			{
				CommandLineHelper clHelper = CommandLineHelper.GetInstance();
				bool testFailure = clHelper.ContainsCommandArg("testApplyLayoutFromStartSequence",true);
				if(testFailure)
				{
					return false;
				}

				_frameWindow.WindowManager.AdjustTempActiveToolWindows();

				if(_cachedGUID.Length > 0)
				{
					_layoutID = _cachedGUID;
					_cachedGUID = string.Empty;
				}

				if(ShallRestoreLayout && CheckIfLayoutExists(_layoutID,true,false) && !RestoreLayout(_layoutID,true,false))
				{
					return false;
				}

				if(ShallRestoreLayout && CheckIfLayoutExists(_layoutID,false,true))
				{
					if(!RestoreLayout(_layoutID,false,true))
					{
						return false;
					}
				}
				else
				{
					return CreateDefaultBarLayout();
				}
				return true;
			}
			catch(Exception ex)
			{
				ExceptionReport.DoReport(ex);
				return false;
			}
		}

		/// <summary>
		/// With the delete switch, all layout folders are removed and the layout restore is
		/// skipped. Otherwise a failed restore stores 1 under IgnoreRestoreLayoutInStartup, so the
		/// next start skips the layout. A start that already ignored it shows a message, except
		/// after a work area change. It then stores 0 again and builds default bars, so only one
		/// start is affected.
		/// </summary>
		private bool ApplyLayoutFromStartSequenceSub1()
		{
			try
			{
				if(_deleteAllDesktopLayoutFiles)
				{
					DeleteAllDesktopLayoutFiles();
					return true;
				}

				if(!_ignoreRestoreLayoutInStartup)
				{
					if(!ApplyLayoutFromStartSequenceSub2())
					{
						// ignore the layout on the next start up
						if(_persistenceManager != null)
						{
							_persistenceManager.SaveParameterInfo(RestartInfoSection,RestartInfoIgnoreRestoreLayout,1);
							_persistenceManager.Flush();
							_ignoreRestoreLayoutInStartup = true;
						}
						return false;
					}
				}
				else
				{
					if(!_workAreaHasChanged)
					{
						DisplayErrorMessageBox("ApplyLayoutWithoutMsg");
					}
					if(_persistenceManager != null)
					{
						_persistenceManager.SaveParameterInfo(RestartInfoSection,RestartInfoIgnoreRestoreLayout,0);
						_persistenceManager.Flush();
						_ignoreRestoreLayoutInStartup = false;
					}
					CreateDefaultBarLayout();
				}
				return true;
			}
			catch(Exception ex)
			{
				ExceptionReport.DoReport(ex);
				return false;
			}
		}

		/// <summary>
		/// Loads inside the startup sequence are not tracked, because startup finalization covers
		/// them.
		/// </summary>
		private void DesktopApplicationLoadingEventHandler(object sender,DesktopApplicationLoadingEventArgs args)
		{
			if(!_frameWindow.IsInStartUpSequence)
			{
				_dynamicAppLoadActive = true;
				_dynamicCreatedItems.Clear();
			}
		}

		/// <summary>
		/// Applies the stored info, enforced, to each window recorded during the load that has both
		/// info and a creator. The list is then cleared.
		/// </summary>
		private void DesktopApplicationLoadedEventHandler(object sender,DesktopApplicationLoadedEventArgs args)
		{
			if(_dynamicAppLoadActive)
			{
				_dynamicAppLoadActive = false;

				// apply the stored layout to the windows created while loading the application
				foreach(KeyValuePair<string,DynamicItemInfo> pair in _dynamicCreatedItems)
				{
					DynamicItemInfo itemInfo = pair.Value;
					if(itemInfo != null)
					{
						ENGToolWindowLayoutInfo layoutInf = _layoutInfoManager.GetLayoutInfo(itemInfo._id) as ENGToolWindowLayoutInfo;
						ENGToolWindowCreator toolWinCreator = _frameWindow.WindowManager.WindowCollection[itemInfo._id] as ENGToolWindowCreator;
						if(layoutInf != null && toolWinCreator != null)
						{
							toolWinCreator.RealizeLayoutInfo(layoutInf,true);
						}
					}
				}
				_dynamicCreatedItems.Clear();
			}
		}

		/// <summary>
		/// LayoutLoaded and LayoutLoaded2 are raised in that order. When both bars and tool windows
		/// were loaded, the infos are then reassigned to guid.
		/// </summary>
		private void OnLayoutLoaded(string guid,bool actions,bool windows)
		{
			if(LayoutLoaded != null)
			{
				LayoutLoaded(this);
			}

			if(LayoutLoaded2 != null)
			{
				LayoutLoadedEventArgs args = new LayoutLoadedEventArgs(guid,actions,windows);
				LayoutLoaded2(this,args);
			}

			if(actions && windows)
			{
				_layoutInfoManager.UpdateLayoutInfos(guid);
			}
		}

		private void OnLayoutLoading(string guid,bool actions,bool windows)
		{
			if(LayoutLoading != null)
			{
				LayoutLoading(this,new LayoutLoadingEventArgs(guid,actions,windows));
			}
		}

		/// <summary>
		/// When called off the frame window's thread, the work is posted asynchronously with
		/// BeginInvoke, so it runs after this method returns.
		/// </summary>
		private void CheckSaveWorkAreaInfo(string guid)
		{
			if(_frameWindow.InvokeRequired)
			{
				_frameWindow.BeginInvoke(new CheckSaveWorkAreaInfoDelegate(CheckSaveWorkAreaInfoImpl),guid);
				return;
			}
			CheckSaveWorkAreaInfoImpl(guid);
		}

		/// <summary>
		/// Only the default perspective stores the current screen working area. CheckWorkAreaChange
		/// compares against these values at the next start. No Flush is done here.
		/// </summary>
		private void CheckSaveWorkAreaInfoImpl(string guid)
		{
			string defaultPerspectiveID = GuidHelper.NormalizeGUID(PerspectivesConstants.DefaultPerspectiveID);
			if(GetCurrentPerspectiveID() == defaultPerspectiveID && _persistenceManager != null)
			{
				Rectangle workArea = Screen.GetWorkingArea(_frameWindow);
				_persistenceManager.SaveParameterInfo(RestartInfoSection,"DefaultPerspectiveWorkAreaWidth",workArea.Width);
				_persistenceManager.SaveParameterInfo(RestartInfoSection,"DefaultPerspectiveWorkAreaHeight",workArea.Height);
			}
		}

		/// <summary>
		/// Both stored values default to the current size, so a first start counts as unchanged. If
		/// the size changed, for example from a stored 1920x1040 to 1280x984, and the default
		/// perspective is active, its default layout files are deleted. Unless restoring is already
		/// being ignored, the layout is skipped silently at startup, and FinalizeLayout later saves
		/// a fresh default.
		/// </summary>
		private void CheckWorkAreaChange()
		{
			if(_persistenceManager != null)
			{
				Rectangle workArea = Screen.GetWorkingArea(_frameWindow);
				int width = _persistenceManager.RestoreParameterInfo(RestartInfoSection,"DefaultPerspectiveWorkAreaWidth",workArea.Width);
				int height = _persistenceManager.RestoreParameterInfo(RestartInfoSection,"DefaultPerspectiveWorkAreaHeight",workArea.Height);
				if(width != workArea.Width || height != workArea.Height)
				{
					if(GetCurrentPerspectiveID() == GuidHelper.NormalizeGUID(PerspectivesConstants.DefaultPerspectiveID))
					{
						DeleteLayout(PerspectivesConstants.DefaultPerspectiveID,DefaultLayoutID);
						if(!_ignoreRestoreLayoutInStartup)
						{
							_workAreaHasChanged = true;
							_ignoreRestoreLayoutInStartup = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Only full saves of the perspective's own ID reach the copying. The first existing
		/// last-layout file of each part is copied to the perspective's default file when none
		/// exists yet. In full screen the full-screen IDs are used for both names.
		/// </summary>
		private void CheckPerspectiveDefaultLayout(string guid)
		{
			string perspectiveGuid = GetCurrentPerspectiveID();
			if(string.Compare(guid,perspectiveGuid,true) != 0)
			{
				return;
			}

			string lastLayoutID = FrameLastLayoutID;
			string defaultLayoutID = PerspectivesConstants.PerspectiveDefaultLayoutID;
			if(_frameWindow.InFullScreenMode)
			{
				lastLayoutID = FrameLastFullScreenLayoutID;
				defaultLayoutID = FrameDefaultFullScreenLayoutID;
			}

			// the first saved layout becomes the default layout of the perspective
			string lastFile = BuildBarFileName(perspectiveGuid,lastLayoutID);
			string defaultFile = BuildBarFileName(perspectiveGuid,defaultLayoutID);
			if(File.Exists(lastFile) && !File.Exists(defaultFile))
			{
				File.Copy(lastFile,defaultFile);
			}

			lastFile = BuildToolWindowFileName(perspectiveGuid,lastLayoutID);
			defaultFile = BuildToolWindowFileName(perspectiveGuid,defaultLayoutID);
			if(File.Exists(lastFile) && !File.Exists(defaultFile))
			{
				File.Copy(lastFile,defaultFile);
			}

			lastFile = BuildDocumentWindowFileName(perspectiveGuid,lastLayoutID);
			defaultFile = BuildDocumentWindowFileName(perspectiveGuid,defaultLayoutID);
			if(lastFile != null && defaultFile != null && File.Exists(lastFile) && !File.Exists(defaultFile))
			{
				File.Copy(lastFile,defaultFile);
			}
		}

		/// <summary>
		/// A perspective ID equal to the last layout ID is mapped to the default perspective. Both
		/// are normalized, so comparisons with other normalized IDs hold.
		/// </summary>
		internal string GetCurrentPerspectiveID()
		{
			string perspectiveID = GuidHelper.NormalizeGUID(_perspectiveID);
			if(string.Compare(perspectiveID,FrameLastLayoutID,true) == 0)
			{
				perspectiveID = GuidHelper.NormalizeGUID(PerspectivesConstants.DefaultPerspectiveID);
			}
			return perspectiveID;
		}

		/// <summary>
		/// Maps the fixed layout IDs to readable file tags and leaves other GUIDs in normalized
		/// form. The current perspective's own ID overrides any earlier match with LastLayout or
		/// LastFullScreenLayout, depending on screen mode. Example: guid equal to the current
		/// perspective in full screen gives "LastFullScreenLayout".
		/// </summary>
		internal string GetNameFromLayoutID(string guid)
		{
			guid = GuidHelper.NormalizeGUID(guid);
			string name = guid;

			if(string.Compare(guid,PerspectivesConstants.PerspectiveDefaultLayoutID,true) == 0)
			{
				name = "DefaultLayout";
			}
			else if(string.Compare(guid,FrameDefaultFullScreenLayoutID,true) == 0)
			{
				name = "DefaultFullScreenLayout";
			}
			else if(string.Compare(guid,FrameLastLayoutID,true) == 0)
			{
				name = "LastLayout";
			}
			else if(string.Compare(guid,FrameLastFullScreenLayoutID,true) == 0)
			{
				name = "LastFullScreenLayout";
			}

			string perspectiveGuid = GetCurrentPerspectiveID();
			if(string.Compare(guid,perspectiveGuid,true) == 0)
			{
				name = _frameWindow.InFullScreenMode ? "LastFullScreenLayout" : "LastLayout";
			}
			return name;
		}

		#endregion initialization and helpers

		#region layout operations

		/// <summary>
		/// The float operation is kept only when one of the branches gives it a context. Those
		/// branches cover startup, a dynamic load, perspective activation, or a control with no
		/// recorded operation yet. A dynamic load or activation first drops this control's earlier
		/// operations of the same context, so the newest placement wins.
		/// </summary>
		internal void RegisterFloatOperation(ENGToolWindowControlHost control,Rectangle rect)
		{
			ENGFloatLayoutOperation operation = new ENGFloatLayoutOperation(control,rect);
			if(_frameWindow.IsInStartUpSequence)
			{
				operation.Context = LayoutOperationContext.Startup;
			}
			else if(DynamicAppLoadActive)
			{
				RemoveLayoutOperation(control,LayoutOperationContext.DynamicAppLoad);
				operation.Context = LayoutOperationContext.DynamicAppLoad;
			}
			else if(_activatingPerspectiveRunning)
			{
				RemoveLayoutOperation(control,LayoutOperationContext.ActivatingPerspective);
				operation.Context = LayoutOperationContext.ActivatingPerspective;
			}
			else if(!CheckForLayoutOperation(control))
			{
				operation.Context = LayoutOperationContext.Delayed;
			}

			if(operation.Context != LayoutOperationContext.None)
			{
				_layoutOperations.Add(operation);
			}
		}

		/// <summary>
		/// Same context rules as for floats, with two additions. During startup, a dock that
		/// repeats the last recorded dock only updates its size. After startup, a control that
		/// already has a Delayed operation gets another Delayed one.
		/// </summary>
		internal void RegisterDockOperation(ENGToolWindowControlHost control,ENGToolWindowControlHost parent,DockingStyle dockStyle,int size)
		{
			ENGDockLayoutOperation operation = new ENGDockLayoutOperation(control,parent,dockStyle,size);
			if(_frameWindow.IsInStartUpSequence)
			{
				operation.Context = LayoutOperationContext.Startup;
				if(CompareWithLastLayoutOperation(operation))
				{
					return;
				}
			}
			else if(DynamicAppLoadActive)
			{
				RemoveLayoutOperation(control,LayoutOperationContext.DynamicAppLoad);
				operation.Context = LayoutOperationContext.DynamicAppLoad;
			}
			else if(_activatingPerspectiveRunning)
			{
				RemoveLayoutOperation(control,LayoutOperationContext.ActivatingPerspective);
				operation.Context = LayoutOperationContext.ActivatingPerspective;
			}
			else if(!CheckForLayoutOperation(control))
			{
				operation.Context = LayoutOperationContext.Delayed;
			}
			else if(CheckForLayoutOperation(control,LayoutOperationContext.Delayed))
			{
				operation.Context = LayoutOperationContext.Delayed;
			}

			if(operation.Context != LayoutOperationContext.None)
			{
				_layoutOperations.Add(operation);
			}
		}

		/// <summary>
		/// A repeat means the same control, parent and dock style as the last recorded dock
		/// operation. Its size is taken over only when positive. Example: last (C, P, Left, 200)
		/// and new (C, P, Left, 250) give 250, while a new size of 0 keeps 200.
		/// </summary>
		private bool CompareWithLastLayoutOperation(ENGLayoutOperation op)
		{
			if(_layoutOperations.Count > 0 && op is ENGDockLayoutOperation)
			{
				ENGDockLayoutOperation dockOperation = op as ENGDockLayoutOperation;
				ENGDockLayoutOperation lastDockOperation = _layoutOperations[_layoutOperations.Count - 1] as ENGDockLayoutOperation;
				if(lastDockOperation != null && dockOperation.Control == lastDockOperation.Control &&
				   dockOperation.Parent == lastDockOperation.Parent && dockOperation.DockStyle == lastDockOperation.DockStyle)
				{
					if(dockOperation.Size > 0)
					{
						lastDockOperation.Size = dockOperation.Size;
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Scans from the end and matches by reference or by Key. With context None, every matching
		/// operation is removed. With a context, a match is removed only if it has that context and
		/// an operation of another control was passed later in the list. Example: [A, B, A], all
		/// for context X, removes only the first A. Operations of a control that others dock to are
		/// kept.
		/// </summary>
		internal void RemoveLayoutOperation(ENGToolWindowControlHost control,LayoutOperationContext context)
		{
			bool otherOperationFound = false;
			for(int i = _layoutOperations.Count - 1;i >= 0;i--)
			{
				ENGLayoutOperation operation = _layoutOperations[i];
				if(operation != null && (operation.Control == control || operation.Control.Key == control.Key))
				{
					if(context != LayoutOperationContext.None && (operation.Context != context || !otherOperationFound))
					{
						continue;
					}

					// keep operations of controls other windows are docked to
					bool isParent = false;
					for(int j = _layoutOperations.Count - 1;j >= 0;j--)
					{
						ENGDockLayoutOperation dockOperation = _layoutOperations[j] as ENGDockLayoutOperation;
						if(dockOperation != null)
						{
							if(dockOperation.Parent == control || (dockOperation.Parent != null && dockOperation.Parent.Key == control.Key))
							{
								isParent = true;
							}
						}
					}
					if(isParent)
					{
						continue;
					}

					_layoutOperations.RemoveAt(i);
					continue;
				}
				otherOperationFound = true;
			}
		}

		/// <summary>
		/// If no restore is running, this call takes over the restore flags and, when asked, the
		/// facade window. Only then does it give them back. showFacadeWindow needs the frame
		/// manager service to exist. The docking manager is reinitialized before the recorded
		/// operations are replayed. The cursor ends as Default, not as its previous value.
		/// </summary>
		internal bool ResetToolWindowLayout(bool showFacadeWindow)
		{
			IDesktopFrameManager frameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			bool restoreStarted = false;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				if(!_restoring)
				{
					if(showFacadeWindow)
					{
						frameManager.ShowFacadeWindow(true);
					}
					_frameWindow.WindowManager.RestoringLayout = true;
					_restoring = true;
					restoreStarted = true;
				}

				_frameWindow.ReinitializeDockingManager(false);
				RedoLayoutOperations();
				return true;
			}
			catch(Exception ex)
			{
				ExceptionReport.DoReport(ex);
				return false;
			}
			finally
			{
				if(restoreStarted)
				{
					_restoring = false;
					_frameWindow.WindowManager.RestoringLayout = false;
					if(showFacadeWindow)
					{
						frameManager.ShowFacadeWindow(false);
					}
				}
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Checks whether the control, matched by reference or Key, already has any recorded
		/// operation.
		/// </summary>
		private bool CheckForLayoutOperation(ENGToolWindowControlHost control)
		{
			for(int i = 0;i < _layoutOperations.Count;i++)
			{
				ENGLayoutOperation operation = _layoutOperations[i];
				if(operation != null)
				{
					if(operation.Control == control || operation.Control.Key == control.Key)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Like the check above, but only counts operations recorded with the given context.
		/// </summary>
		private bool CheckForLayoutOperation(ENGToolWindowControlHost control,LayoutOperationContext context)
		{
			for(int i = 0;i < _layoutOperations.Count;i++)
			{
				ENGLayoutOperation operation = _layoutOperations[i];
				if(operation != null)
				{
					if(operation.Control == control || operation.Control.Key == control.Key)
					{
						if(operation.Context == context)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Drops operations whose window, or whose dock parent, no longer exists. The backward loop
		/// keeps indices valid across RemoveAt.
		/// </summary>
		private void CleanupLayoutOperations()
		{
			for(int i = _layoutOperations.Count - 1;i >= 0;i--)
			{
				ENGLayoutOperation operation = _layoutOperations[i];
				if(operation is ENGFloatLayoutOperation)
				{
					ENGFloatLayoutOperation floatOperation = operation as ENGFloatLayoutOperation;
					if(_frameWindow.WindowManager.WindowCreatorManager.GetWindow(floatOperation.Control.Key) == null)
					{
						_layoutOperations.RemoveAt(i);
					}
				}
				else if(operation is ENGDockLayoutOperation)
				{
					ENGDockLayoutOperation dockOperation = operation as ENGDockLayoutOperation;
					if(_frameWindow.WindowManager.WindowCreatorManager.GetWindow(dockOperation.Control.Key) == null)
					{
						_layoutOperations.RemoveAt(i);
					}
					else if(dockOperation.Parent != null && _frameWindow.WindowManager.WindowCreatorManager.GetWindow(dockOperation.Parent.Key) == null)
					{
						_layoutOperations.RemoveAt(i);
					}
				}
			}
		}

		/// <summary>
		/// Records each tool window's active state by host key before the replay, because the
		/// replay can change it. Recorded operations then run in their original order. A finishing
		/// step per window receives the recorded state. Title names are reset only outside startup,
		/// and RestoringLayout is cleared even when the replay throws.
		/// </summary>
		private void RedoLayoutOperations()
		{
			try
			{
				CleanupLayoutOperations();

				DFLToolWindowCollection toolWindowCollection = new DFLToolWindowCollection();
				_frameWindow.WindowManager.WindowCreatorManager.GetToolWindowCollection(ref toolWindowCollection);
				IToolWindowList toolWindowList = toolWindowCollection;

				// remember the active states of the tool windows
				Hashtable activeStates = new Hashtable();
				for(int i = 0;i < toolWindowList.Count;i++)
				{
					ENGToolWindow toolWin = toolWindowList.GetAt(i) as ENGToolWindow;
					if(toolWin != null && toolWin.ControlHost != null)
					{
						activeStates.Add(toolWin.ControlHost.Key,toolWin.Active);
					}
				}

				_frameWindow.WindowManager.RestoringLayout = true;
				for(int i = 0;i < _layoutOperations.Count;i++)
				{
					ENGLayoutOperation operation = _layoutOperations[i];
					if(operation is ENGFloatLayoutOperation)
					{
						ENGFloatLayoutOperation floatOperation = operation as ENGFloatLayoutOperation;
						bool active = (bool)activeStates[floatOperation.Control.Key];
						if(floatOperation.Control.ToolWindowCreator != null)
						{
							floatOperation.Control.ToolWindowCreator.RedoFloatControl(floatOperation.Rect,active);
						}
					}
					else if(operation is ENGDockLayoutOperation)
					{
						ENGDockLayoutOperation dockOperation = operation as ENGDockLayoutOperation;
						if(dockOperation.Control.ToolWindowCreator != null)
						{
							dockOperation.Control.ToolWindowCreator.RedoDockControl(dockOperation.Parent,dockOperation.DockStyle,dockOperation.Size);
						}
					}
				}

				for(int i = 0;i < toolWindowList.Count;i++)
				{
					ENGToolWindow toolWin = toolWindowList.GetAt(i) as ENGToolWindow;
					if(toolWin != null && toolWin.ControlHost != null && toolWin.ControlHost.ToolWindowCreator != null)
					{
						bool active = (bool)activeStates[toolWin.ControlHost.Key];
						toolWin.ControlHost.ToolWindowCreator.RedoLayoutFinish(active);
					}
				}

				if(!_frameWindow.IsInStartUpSequence)
				{
					_frameWindow.WindowManager.ResetToolWindowsTitleName();
				}
			}
			finally
			{
				_frameWindow.WindowManager.RestoringLayout = false;
			}
		}

		/// <summary>
		/// Reinitializing the tabbed MDI manager discards all tab groups. Returns false with a
		/// report if that throws.
		/// </summary>
		internal bool ResetDocWindowLayout()
		{
			try
			{
				_frameWindow.ReinitializeTabbedMDIManager();
				return true;
			}
			catch(Exception ex)
			{
				ExceptionReport.DoReport(ex);
				return false;
			}
		}

		#endregion layout operations

		/// <summary>
		/// Empty when the frame manager service is not available.
		/// </summary>
		private static string GetMessageBoxTitle()
		{
			String msgTitle = string.Empty;
			IDesktopFrameManager manager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			if(manager != null)
			{
				msgTitle = manager.MessageBoxTitle;
			}
			return msgTitle;
		}

		// Procedure: update information for menu animation
		private void UpdateMenuAnimation(string menuAnimation)
		{
			if (_frameWindow.DesktopFrameManager.IgnoreUpdate)
				return;

			string doc = _persistenceManager.RestoreXMLInfo(PersistGuid);
			_settingsDoc.LoadXml(doc);

			Xml xml = _settingsDoc.FindChild("PopupAnimation");
			if (xml == null)
				return;

			xml.Content = menuAnimation;

			_frameWindow.DesktopFrameManager.IgnoreUpdate = true;
			_persistenceManager.SaveXMLInfo(PersistGuid, _settingsDoc.GetXml());
			_persistenceManager.Flush();
			_frameWindow.DesktopFrameManager.IgnoreUpdate = false;
		}

		// Procedure: update information for boolean layout properties
		private void UpdateBoolLayoutProperty(bool newValue, string xmlName)
		{
			if (_frameWindow.DesktopFrameManager.IgnoreUpdate)
				return;

			string doc = _persistenceManager.RestoreXMLInfo(PersistGuid);
			_settingsDoc.LoadXml(doc);

			Xml xml = _settingsDoc.FindChild(xmlName);

			if (xml == null)
				return;

			xml.Content = (newValue ? "True" : "False");

			_frameWindow.DesktopFrameManager.IgnoreUpdate = true;
			_persistenceManager.SaveXMLInfo(PersistGuid, _settingsDoc.GetXml());
			_persistenceManager.Flush();
			_frameWindow.DesktopFrameManager.IgnoreUpdate = false;
		}

		// Procedure: update information for restore layout
		private void UpdateRestoreDefaultLayout()
		{
			if (_frameWindow.DesktopFrameManager.IgnoreUpdate)
				return;

			if (settingsFrameManagerDoc == null)
			{
				settingsFrameManagerDoc = new Xml();
			}

			string doc = _persistenceManager.RestoreXMLInfo(PersistFrameManagerGUID);
			if (doc != String.Empty)
				settingsFrameManagerDoc.LoadXml(doc);

			Xml xml = settingsFrameManagerDoc.FindChild("RestoreLayout");
			if (xml == null)
				return;

			xml.Content = (_frameWindow.ConfigurationFileLoader.RestoreLayout ? "1" : "0");

			_frameWindow.DesktopFrameManager.IgnoreUpdate = true;

			_persistenceManager.SaveXMLInfo(PersistFrameManagerGUID, settingsFrameManagerDoc.GetXml());
			_persistenceManager.Flush();
			_frameWindow.DesktopFrameManager.IgnoreUpdate = false;
		}

		/// <summary>
		/// Both the full-screen and the normal last bar files are removed, so the next restore
		/// falls back to the default.
		/// </summary>
		private void DeleteLastBarLayoutFile(string perspectiveGuid)
		{
			DeleteBarLayoutFile(perspectiveGuid, FrameLastFullScreenLayoutID);
			DeleteBarLayoutFile(perspectiveGuid, FrameLastLayoutID);
		}

		private void DeleteBarLayoutFile(string perspectiveGuid, string guid)
		{
			Mutex win32Mutex = null;
			try
			{
				win32Mutex = SynchronizeLayoutFileAccess();
				string barFile = BuildBarFileName(perspectiveGuid, guid);
				if (File.Exists(barFile))
				{
					File.Delete(barFile);
				}
			}
			finally
			{
				if (win32Mutex != null)
				{
					win32Mutex.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// Besides the two files, the last-layout entries are removed from the tool window info
		/// XML. A temporary info manager is used for this, so the in-memory infos stay untouched.
		/// </summary>
		private void DeleteLastToolWindowLayoutFile(string perspectiveGuid)
		{
			DeleteToolWindowLayoutFile(perspectiveGuid, FrameLastFullScreenLayoutID);
			DeleteToolWindowLayoutFile(perspectiveGuid, FrameLastLayoutID);

			Mutex win32Mutex = null;
			try
			{
				win32Mutex = SynchronizeLayoutFileAccess();
				// delete layout info from file
				ENGLayoutInfoManager layoutInfoManager = new ENGLayoutInfoManager();
                layoutInfoManager.ReadToolWindowsStateInfo(BuildToolWindowsLayoutInfoFileName(perspectiveGuid));
				layoutInfoManager.RemoveToolWindowsLayoutInfo(FrameLastLayoutID);
				layoutInfoManager.RemoveToolWindowsLayoutInfo(FrameLastFullScreenLayoutID);
				SaveToolWindowsPerspectiveLayoutInfo(perspectiveGuid,layoutInfoManager);
			}
			finally
			{
				if (win32Mutex != null)
				{
					win32Mutex.ReleaseMutex();
				}
			}
		}

		private void DeleteToolWindowLayoutFile(string perspectiveGuid,string guid)
		{
            Mutex win32Mutex = null;
            try
            {
                win32Mutex = SynchronizeLayoutFileAccess();
                string toolWinFile = BuildToolWindowFileName(perspectiveGuid,guid);
                if(File.Exists(toolWinFile))
                {
                    File.Delete(toolWinFile);
                }
            }
            finally
            {
                if(win32Mutex != null)
                {
                    win32Mutex.ReleaseMutex();
                }
            }
		}

        /// <summary>
        /// Document window counterpart of DeleteLastToolWindowLayoutFile; it uses the project-aware
        /// info file path.
        /// </summary>
        private void DeleteLastDocumentWindowLayoutFile(string perspectiveGuid)
        {
            DeleteDocumentWindowLayoutFile(perspectiveGuid,FrameLastFullScreenLayoutID);
            DeleteDocumentWindowLayoutFile(perspectiveGuid,FrameLastLayoutID);

            Mutex win32Mutex = null;
            try
            {
                win32Mutex = SynchronizeLayoutFileAccess();
                // delete layout info from file
                ENGLayoutInfoManager layoutInfoManager = new ENGLayoutInfoManager();
                layoutInfoManager.ReadDocumentWindowsStateInfo(BuildDocumentWindowsLayoutInfoFileName(perspectiveGuid));
                layoutInfoManager.RemoveDocumentWindowsLayoutInfo(FrameLastLayoutID);
                layoutInfoManager.RemoveDocumentWindowsLayoutInfo(FrameLastFullScreenLayoutID);
                SaveDocumentWindowsPerspectiveLayoutInfo(perspectiveGuid,layoutInfoManager);
            }
            finally
            {
                if(win32Mutex != null)
                {
                    win32Mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The file is deleted only when it exists and may be saved. A missing document folder
        /// leaves nothing to do.
        /// </summary>
        private void DeleteDocumentWindowLayoutFile(string perspectiveGuid,string guid)
        {
            Mutex win32Mutex = null;
            try
            {
                win32Mutex = SynchronizeLayoutFileAccess();
                string docWindowFile = BuildDocumentWindowFileName(perspectiveGuid,guid);
                if(docWindowFile != null && File.Exists(docWindowFile))
                {
                    FileUserRights docWindowFileRights = new FileUserRights(docWindowFile,false);
                    if(docWindowFileRights.CanSaveFile)
                    {
                        File.Delete(docWindowFile);
                    }
                }
            }
            finally
            {
                if(win32Mutex != null)
                {
                    win32Mutex.ReleaseMutex();
                }
            }
        }

		// Procedure: handle that settings for the frame window from XML would be saved to registry
		private void SavedEventHandler(object sender,LayoutSavedEventArgs args)
		{
			if (args.Guid == PersistGuid)
			{
				// Procedure: get (up-to-date) settings of the frame window from XML
				string info = _persistenceManager.RestoreXMLInfo(PersistGuid);
				Xml settingsDoc = new Xml();
				settingsDoc.LoadXml(info);


				// Procedure: check if always show full menus has changed
				// Parameters: new value
				bool newValue = bool.Parse(settingsDoc.GetChildContent("AlwaysShowFullMenus"));
				if (_dotnetbarManager.AlwaysShowFullMenus != newValue)
				{
					_dotnetbarManager.AlwaysShowFullMenus = newValue;
					FireShowFullMenusChanged();
				}


				// Procedure: check if show full menus on hover has changed
				// Parameters: new value
				newValue = bool.Parse(settingsDoc.GetChildContent("ShowFullMenusOnHover"));
				if (_dotnetbarManager.ShowFullMenusOnHover != newValue)
				{
					_dotnetbarManager.ShowFullMenusOnHover = newValue;
					FireShowFullMenusOnHoverChanged();
				}


				// Procedure: check if show tooltips has changed
				// Parameters: new value
				newValue = bool.Parse(settingsDoc.GetChildContent("ShowToolTips"));
				if (_dotnetbarManager.ShowToolTips != newValue)
				{
					_dotnetbarManager.ShowToolTips = newValue;
					FireShowToolTipsChanged();
				}


				// Procedure: check if show shortcut keys in tooltips has changed
				// Parameters: new value
				newValue = bool.Parse(settingsDoc.GetChildContent("ShowShortCutKeysInToolTips"));
				if (_dotnetbarManager.ShowShortcutKeysInToolTips != newValue)
				{
					_dotnetbarManager.ShowShortcutKeysInToolTips = newValue;
					FireShowShortcutKeysInToolTipsChanged();
				}


				// Procedure: check if menu animation has changed
				// Parameters: new value
				string menuAnimation = settingsDoc.GetChildContent("PopupAnimation");
				DevComponents.DotNetBar.ePopupAnimation animationValue;

				switch(menuAnimation)
				{
					case "None":
					{
						animationValue = DevComponents.DotNetBar.ePopupAnimation.None;
						break;
					}

					case "Random":
					{
						animationValue = DevComponents.DotNetBar.ePopupAnimation.Random;
						break;
					}

					case "Slide":
					{
						animationValue = DevComponents.DotNetBar.ePopupAnimation.Slide;
						break;
					}

					case "SystemDefault":
					{
						animationValue = DevComponents.DotNetBar.ePopupAnimation.SystemDefault;
						break;
					}

					case "Unfold":
					{
						animationValue = DevComponents.DotNetBar.ePopupAnimation.Unfold;
						break;
					}

					case "Fade":
					{
						animationValue = DevComponents.DotNetBar.ePopupAnimation.Fade;
						break;
					}

					default:
					{
						animationValue = DevComponents.DotNetBar.ePopupAnimation.SystemDefault;
						break;
					}
				}
				if (_dotnetbarManager.PopupAnimation != animationValue)
				{
					_dotnetbarManager.PopupAnimation = animationValue;
					FireMenuAnimationChanged();
				}
			}
		}

		private void ResetUsageDataEventHandler(object sender,EventArgs args)
		{
			// essentially this calls all RecentItemsComboBoxes and set their default value to ""
			_dotnetbarManager.ResetUsageData();
		}

		/// <summary>
		/// Load informations about dotnetbarManager
		/// </summary>
		private void LoadSettings()
		{
			_dotnetbarManager = BarGUIManager.GetInstance();

			// Procedure: load window properties settings from resource-file
			Assembly assembly = Assembly.Load("DDP.DesktopFoundationLayer");
			using (Stream fileReader = assembly.GetManifestResourceStream("Callalor.DDP.DesktopFoundationLayer.LayoutControlDefaultSettings.xml"))
			{
				using(StreamReader streamReader = new StreamReader(fileReader))
				{
					_settingsDoc.LoadXml(streamReader.ReadToEnd());
				}
			}

			// Procedure: if existent load user settings from the persistence and overwrite default settings
			string settings = _persistenceManager.RestoreXMLInfo(PersistGuid);

			if (settings != String.Empty)
				_settingsDoc.LoadXml(settings);


			// Procedure: apply settings to installed dotnetbar manager
			Xml settingsDocRootNode = _settingsDoc;
			if (settingsDocRootNode == null)
				return;

			_dotnetbarManager.AlwaysShowFullMenus = bool.Parse(settingsDocRootNode.GetChildContent("AlwaysShowFullMenus"));
			_dotnetbarManager.ShowFullMenusOnHover = bool.Parse(settingsDocRootNode.GetChildContent("ShowFullMenusOnHover"));
			_dotnetbarManager.ShowToolTips = bool.Parse(settingsDocRootNode.GetChildContent("ShowToolTips"));
			_dotnetbarManager.ShowShortcutKeysInToolTips = bool.Parse(settingsDocRootNode.GetChildContent("ShowShortCutKeysInToolTips"));

			string menuAnimation = settingsDocRootNode.GetChildContent("PopupAnimation");
			switch (menuAnimation)
			{
				case "Fade":
				{
					_dotnetbarManager.PopupAnimation = DevComponents.DotNetBar.ePopupAnimation.Fade;
					break;
				}
				case "Random":
				{
					_dotnetbarManager.PopupAnimation = DevComponents.DotNetBar.ePopupAnimation.Random;
					break;
				}
				case "None":
				{
					_dotnetbarManager.PopupAnimation = DevComponents.DotNetBar.ePopupAnimation.None;
					break;
				}
				case "Slide":
				{
					_dotnetbarManager.PopupAnimation = DevComponents.DotNetBar.ePopupAnimation.Slide;
					break;
				}
				case "Unfold":
				{
					_dotnetbarManager.PopupAnimation = DevComponents.DotNetBar.ePopupAnimation.Unfold;
					break;
				}
				default:
				{
					_dotnetbarManager.PopupAnimation = DevComponents.DotNetBar.ePopupAnimation.SystemDefault;
					break;
				}
			}
		}

		// Procedure: handle that settings for the frame manager from XML would be saved to registry
		private void ConfigurationFileLoader_RestoreLayoutChanged(object sender, EventArgs e)
		{
			if (_frameWindow.DesktopFrameManager.IgnoreUpdate)
				return;

			Xml settingsDoc = new Xml();
			string doc = _persistenceManager.RestoreXMLInfo(PersistFrameManagerGUID);

			if (doc == String.Empty)
				return;

			settingsDoc.LoadXml(doc);

			bool restoreDefaultLayout = (settingsDoc.GetChildContent("RestoreLayout") == "1");

			if (_frameWindow.ConfigurationFileLoader.RestoreLayout == restoreDefaultLayout)
				FireRestoreDefaultLayoutChanged();
		}

		#region IInternalLayoutManager Members

		/// <summary>
		/// _perspectiveID is set before the mutex is taken, so it is updated even if reading fails.
		/// The infos are reread for the new perspective and the window manager reloads them. This
		/// is skipped during startup with the delete-all switch.
		/// </summary>
		void IInternalLayoutManager.NewActivePerspective(string perspectiveGuid)
		{
			_perspectiveID = perspectiveGuid;

            Mutex win32Mutex = null;
            try
            {
                win32Mutex = SynchronizeLayoutFileAccess();
				if(!string.IsNullOrEmpty(_perspectiveID))
				{
                    if(!_frameWindow.IsStartupRunning || !_deleteAllDesktopLayoutFiles)
                    {
					    // read the persisted layout infos for the new perspective
					    _layoutInfoManager.ReadToolWindowsStateInfo(BuildToolWindowsLayoutInfoFileName(_perspectiveID));
                        _layoutInfoManager.ReadDocumentWindowsStateInfo(BuildDocumentWindowsLayoutInfoFileName(_perspectiveID));
					    _frameWindow.WindowManager.ReloadLayoutInfo();
                    }
				}
            }
            finally
            {
                if(win32Mutex != null)
                {
                    win32Mutex.ReleaseMutex();
                }
            }
		}

		/// <summary>
		/// _activatingPerspectiveRunning suppresses last-successful fallbacks and gives new dock
		/// and float operations the ActivatingPerspective context. When a layout exists,
		/// structured-layer change handling is switched off until ActivatePerspectiveFinished.
		/// </summary>
		void IInternalLayoutManager.ActivatePerspectiveStarting(string perspectiveGuid,bool layoutAvailable)
		{
			try
			{
                _activatingPerspectiveRunning = true;
				if(layoutAvailable)
				{
					// make sure we do not touch the bar manager
					StructuredLayerRoot root = StructuredLayerRoot.GetInstance();
					root.HandleChanges = false;
				}
			}
			catch(Exception ex)
			{
				ExceptionReport.DoReport(ex);
			}
		}

		/// <summary>
		/// Turns change handling back on unconditionally, even if Starting did not turn it off.
		/// </summary>
		void IInternalLayoutManager.ActivatePerspectiveFinished()
		{
			try
			{
                _activatingPerspectiveRunning = false;
				// enable usage of bar manager
				StructuredLayerRoot root = StructuredLayerRoot.GetInstance();
				root.HandleChanges = true;
			}
			catch(Exception ex)
			{
				ExceptionReport.DoReport(ex);
			}
		}


		/// <summary>
		/// On failure the current perspective's whole layout folder is deleted recursively, so the
		/// next activation starts from scratch.
		/// </summary>
		bool IInternalLayoutManager.RestorePerspectiveLayout(string guid, ref RestoreLayoutResult result)
		{
            bool success = RestoreLayout(guid,null,ref result);

            if(!success)
            {
                // clean up all perspective information for .Last layout
                string perspLayoutFilePath = System.IO.Path.Combine(_layoutDirectory,GetCurrentPerspectiveID());

                // make sure the directory exists
                if(Directory.Exists(perspLayoutFilePath))
                {
                    Directory.Delete(perspLayoutFilePath,true);
                }
            }

            return success;
		}

		/// <summary>
		/// Acts only when the perspective folder exists. It removes the last bar, tool window and
		/// document window files, and strips the last-layout entries from both info files.
		/// </summary>
		void IInternalLayoutManager.RemovePerspectiveLastLayout(string perspectiveGuid)
		{
			// the last persistent layout files for a perspective should be removed
			string perspLayoutFilePath = System.IO.Path.Combine(_layoutDirectory,perspectiveGuid);

			// make sure the directory exists
			if(Directory.Exists(perspLayoutFilePath))
			{
				// Remove the toolbar file
				DeleteLastBarLayoutFile(perspectiveGuid);

				// Remove the toolwindows file
				DeleteLastToolWindowLayoutFile(perspectiveGuid);

                // Remove the document windows file
                DeleteLastDocumentWindowLayoutFile(perspectiveGuid);
			}
		}

		#endregion IInternalLayoutManager Members
		#endregion private methods

		#region private fields
		/// <summary>
		/// Fixed IDs for the last layout, the last full-screen layout and the default full-screen
		/// layout; GetNameFromLayoutID maps them to file tags.
		/// </summary>
		private const string FrameLastLayoutID = "{73A2470E-54E1-408b-817A-AF3E051FE7F3}";
		private const string FrameLastFullScreenLayoutID = "{EB12EE50-8AB0-4d43-9A07-75928DDEE8C2}";
		private const string FrameDefaultFullScreenLayoutID = "{26047EB2-3F30-441c-97C1-9FCB7C86BFD2}";
		private const string LayoutPath = "Layouts";
		private const string DocWindowsLayoutInfoFileName = "DocWndLayoutInfoSF.xml";
		private const string ToolWindowsLayoutInfoFileName = "ToolWndLayoutInfoSF.xml";
		private const string BarLayoutFileNamePrefix = "DotNetBarLayoutSF_";
		private const string BarLayoutFileNameExt = ".bin";
		private const string DocWinLayoutFileNamePrefix = "DocWindowLayoutSF_";
		private const string ToolWinLayoutFileNamePrefix = "ToolWindowLayoutSF_";
		private const string WinLayoutFileNameExt = ".bin";
		/// <summary>
		/// Key of the menu settings block in the persistence manager. SavedEventHandler is
		/// registered for this key.
		/// </summary>
		private const string PersistGuid = "A2338A1A-720B-4ebc-BF1A-DFD4F2F2A818";
		/// <summary>
		/// Key of the frame manager settings block, which holds RestoreLayout as "1" or "0".
		/// </summary>
		private const string PersistFrameManagerGUID = "0D0157BF-69A0-472f-96DA-6767299AF878";
		private const string DesktopsPath = "Desktops";
		/// <summary>
		/// Restart information lives in this section: the ignore-restore flag and the default
		/// perspective's work area size.
		/// </summary>
		private const string RestartInfoSection = "RestartInfoSection";
		private const string RestartInfoIgnoreRestoreLayout = "IgnoreRestoreLayoutInStartup";

		/// <summary>
		/// Dock and float operations in the order they happened. ResetToolWindowLayout replays
		/// them, and the Register and Remove methods keep them current.
		/// </summary>
		private readonly List<ENGLayoutOperation> _layoutOperations = new List<ENGLayoutOperation>();

		/// <summary>
		/// True while a restore is running. It makes SetReDraw act, and it tells nested restores
		/// that an outer caller owns the flag.
		/// </summary>
		private bool _restoring;
		private bool _activatingPerspectiveRunning;
        private bool _screenChangeLayoutRunning;
        private bool _projectLoadLayoutRunning;
		/// <summary>
		/// Controls whose redrawing SetReDraw turned off during the current restore.
		/// </summary>
		private readonly List<Control> _controls = new List<Control>();
		/// <summary>
		/// Current layout ID. It is set by restores and by the startup apply, and the resets
		/// restore it after their work.
		/// </summary>
		private string _layoutID = string.Empty;
		private string _perspectiveID = PerspectivesConstants.DefaultPerspectiveID;
		/// <summary>
		/// When true, the startup restore is skipped. The value is read from persistence and set
		/// after a failed startup or a work area change.
		/// </summary>
		private bool _ignoreRestoreLayoutInStartup;
		/// <summary>
		/// Guid requested during the startup sequence; empty means no request is pending.
		/// </summary>
		private string _cachedGUID = string.Empty;
		private ResourceManager _resManager;
		private DevComponents.DotNetBar.DotNetBarManager _dotnetbarManager;
		private string _layoutDirectory;
        /// <summary>
        /// Windows created during a dynamic application load that still need their stored layout,
        /// keyed by window key.
        /// </summary>
        private readonly Dictionary<string, DynamicItemInfo> _dynamicCreatedItems = new Dictionary<string, DynamicItemInfo>();
		private bool _deleteAllDesktopLayoutFiles;
		/// <summary>
		/// Set when the default perspective's work area differs from the stored one. It suppresses
		/// the startup message and triggers a save of a new default layout in FinalizeLayout.
		/// </summary>
		private bool _workAreaHasChanged;
		/// <summary>
		/// Menu settings document, shared by LoadSettings and the Update methods; each update
		/// reloads it from persistence first.
		/// </summary>
		private readonly Xml _settingsDoc = new Xml();
		private Xml settingsFrameManagerDoc;
		/// <summary>
		/// Starts true and is changed only through EnableCustomizing, which is kept in memory only.
		/// </summary>
		private bool _enableCustomizing = true;
		private readonly ENGFrameWindow _frameWindow;
		private IDesktopApplicationManager _desktopApplicationManager;
		private readonly IPersistenceManager _persistenceManager;
		private IProjectAccess _projectAccess;
		private ENGLayoutInfoManager _layoutInfoManager;
		private bool _dynamicAppLoadActive;
		#endregion private fields

		#endregion private api

	}
	#endregion ENGDesktopLayoutManager
}
