using Callalor.DDP.BarInterface;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.DesktopFoundationLayer.FrameWindow;
using Callalor.DDP.DesktopFoundationLayer.KeyboardHook;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.DesktopServices.KeyStrokeManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.DesktopServices.WindowManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Performance;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.Logging.EventSchema;
using Callalor.DDP.SharedMemory;
using Callalor.DDP.XmlDoc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DesktopFoundationLayer.KeyStrokeManager
{
    #region CLASS DFLKeyStrokeManager
    /// <summary>
    /// Holds all driveController keystroke objects in a collection
    /// </summary>
    public class DFLKeyStrokeManager : IKeyStrokeManager
    {
        #region SYSTEMMETHODS
        /// <summary>
        /// Initializes a new instance of the DFLKeyStrokeManager with the two referenced Objects
        /// </summary>
        /// <param name="keyboardHook">The DFLKeyboardHook Object</param>
        /// <param name="frameWindow">The DFLFrameWindow Object</param>
        public DFLKeyStrokeManager(DFLKeyboardHook keyboardHook, DFLFrameWindow frameWindow)
        {
            _frameWindow = frameWindow;

            _keyboardHook = keyboardHook;
            // The hook calls KeyboardObserver on every key-down event. A nonzero return filters
            // the key; 0 passes it on.
            _keyboardHook.NotifyKeyDown += new NativeAPI.HookProc(KeyboardObserver);

            ServiceManager serviceManager = ServiceManager.GetInstance();
            // Registers this instance under the keystroke manager GUID so other components can
            // look it up.
            serviceManager.RegisterService(KeyStrokeManagerService.GUID, this);
        }
        #endregion SYSTEMMETHODS

        #region PUBLICMETHODS / PROPERTIES

        #region IKeyStrokeManager members

        /// <summary>
        /// Resets all registered keystrokes to their default state.
        /// </summary>
        public void ResetKeysToDefaultState()
        {
            for (int i = 0; i < this._keyStrokeInfos.Count; i++)
            {
                if (this._keyStrokeInfos[i] != null)
                {
                    // Entries whose object has been released are skipped, so their keys are not
                    // reset.
                    if (this._keyStrokeInfos[i].DesktopObject != null)
                    {
                        this._keyStrokeInfos[i].ResetKeyStrokeToDefaultState();
                    }
                }
            }
        }

        /// <summary>
        /// Get a Hashtable contains the specifying information of each registered driveController keystroke.
        /// </summary>
        public Hashtable KeyStrokes
        {
            get
            {
                Hashtable retVal = new Hashtable(this._keyStrokeInfos.Count);
                for (int i = 0; i < this._keyStrokeInfos.Count; i++)
                {
                    if (this._keyStrokeInfos[i] != null)
                    {
                        if (this._keyStrokeInfos[i].DesktopObject != null)
                        {
                            // Hashtable.Add throws when two entries hold the same desktop object.
                            retVal.Add(this._keyStrokeInfos[i].DesktopObject, this._keyStrokeInfos[i].KeyStroke);
                        }
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// Indicates whether the KeyStroke Manager is active or not.
        /// </summary>
        public bool Enabled
        {
            get { return this._enabled; }
            set { this._enabled = value; }
        }

        /// <summary>
        /// Indicates whether the key strokes from the registry will be checked or not.
        /// </summary>
        public bool CheckPersistedKeyStroke
        {
            get { return this._checkPersistedKeyStroke; }
            set { this._checkPersistedKeyStroke = value; }
        }

        /// <summary>
        /// Registers an Action in the KeyStrokeManager
        /// </summary>
        /// <param name="action">The action to be registered</param>
        public void RegisterKeyStroke(Action action)
        {
            // Only action registration takes this lock. Window registration, removal, loading and
            // the keyboard hook all touch the list without it.
            lock (this._lockColl)
            {
                string id = this.GetID(action);
                DFLKeyStrokeInfo keyStrokeInfo = this.FindKeyStrokeInfo(id);
                if (keyStrokeInfo == null)
                {
                    keyStrokeInfo = new DFLKeyStrokeInfoAction(this);
                    // An existing entry with the same id, for example one restored by LoadKeyInfo,
                    // is reused, so its persisted keys carry over to the newly registered object.
                    this._keyStrokeInfos.Add(keyStrokeInfo);
                }
                keyStrokeInfo.SetDesktopObject(action);
            }
        }

        /// <summary>
        /// Registers an Window in the KeyStrokeManager
        /// </summary>
        /// <param name="window">The window to be registered</param>
        public void RegisterKeyStroke(Window window)
        {
            string id = this.GetID(window);
            DFLKeyStrokeInfo keyStrokeInfo = this.FindKeyStrokeInfo(id);
            if (keyStrokeInfo == null)
            {
                keyStrokeInfo = new DFLKeyStrokeInfoWindow(this);
                this._keyStrokeInfos.Add(keyStrokeInfo);
            }
            keyStrokeInfo.SetDesktopObject(window);
        }

        /// <summary>
        /// Unregister an Action in the KeyStrokeManager
        /// </summary>
        /// <param name="action">The action to be unregistered</param>
        public void UnRegisterKeyStroke(Action action)
        {
            DFLKeyStrokeInfo keyStrokeInfo = this.FindKeyStrokeInfo(this.GetID(action));
            if (keyStrokeInfo != null)
            {
                // The entry stays in the list after its object is released, so its keys survive
                // for a later re-registration or SaveKeyInfo. Matching keeps treating its
                // ActiveKeys as a candidate.
                keyStrokeInfo.ReleaseDesktopObject();
            }
        }

        /// <summary>
        /// Unregister an Window in the KeyStrokeManager
        /// </summary>
        /// <param name="window">The window to be unregistered</param>
        public void UnRegisterKeyStroke(Window window)
        {
            DFLKeyStrokeInfo keyStrokeInfo = this.FindKeyStrokeInfo(this.GetID(window));
            if (keyStrokeInfo != null)
            {
                keyStrokeInfo.ReleaseDesktopObject();
            }
        }

        /// <summary>
        /// Initializes the KeyStrokeManager.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Saves the KeyInfo
        /// </summary>
        public void SaveKeyInfo()
        {
            IPersistenceManager persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
            using (System.IO.StringWriter strWriter = new System.IO.StringWriter())
            {
                using (System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(strWriter))
                {
                    xmlTextWriter.WriteStartElement("KeyStrokes");
                    // Formatting is set after the root start tag has been written, so that first
                    // tag follows the default formatting.
                    xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
                    for (int i = 0; i < _keyStrokeInfos.Count; i++)
                    {
                        if (_keyStrokeInfos[i] != null)
                        {
                            // Released entries are saved as well, so shortcuts of currently
                            // unregistered objects persist.
                            _keyStrokeInfos[i].GetXml(xmlTextWriter);
                        }
                    }
                    xmlTextWriter.WriteEndElement();
                    // The save runs inside both using blocks, while the writer is still open.
                    persistenceManager.SaveXMLInfo(KeyStrokeManagerGUIDs.KeyStrokeManagerPersistenceGUID, strWriter.GetStringBuilder().ToString());
                }
            }
        }

        /// <summary>
        /// Loads the KeyInfo
        /// </summary>
        public void LoadKeyInfo()
        {
            long pId = 0;
            if (PerformanceManager.IsInitialized)
                pId = PerformanceManager.GetInstance().Start("KeyStrokeManager", "LoadKeyInfo", "#1", "");

            IPersistenceManager persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
            string keyStrokes = persistenceManager.RestoreXMLInfo(KeyStrokeManagerGUIDs.KeyStrokeManagerPersistenceGUID);
            // When nothing has been persisted, or the stored value is empty, the list is left as
            // it is.
            if (!string.IsNullOrEmpty(keyStrokes))
            {
                Xml xml = new Xml();
                xml.LoadXml(keyStrokes);
                // we processing all key stroke items (without mutex)
                for (Xml keystroke = xml.FirstChild(); keystroke != null; keystroke = keystroke.NextSibling())
                {
                    // Every restored entry is created as an action info, even if it was saved for
                    // a window. A later RegisterKeyStroke(Window) with a matching id reuses this
                    // instance.
                    DFLKeyStrokeInfo info = new DFLKeyStrokeInfoAction(this);
                    info.SetXml(keystroke);
                    // Entries are appended without checking for duplicates, so calling this twice
                    // doubles every restored entry.
                    _keyStrokeInfos.Add(info);
                }
            }

            if (PerformanceManager.IsInitialized)
                PerformanceManager.GetInstance().Stop(pId);
        }

        /// <summary>
        /// Removes registered DFLKeyStrokeInfo from the KeyStrokeManager.
        /// </summary>
        /// <param name="info">The DFLKeyStrokeInfo to be removed.</param>
        public void RemoveKeyStrokeInfo(DFLKeyStrokeInfo info)
        {
            this._keyStrokeInfos.Remove(info);
        }
        #endregion IKeyStrokeManager members

        #endregion PUBLICMETHODS / PROPERTIES

        #region PROTECTEDMETHODS

        /// <summary>
        /// Checks if CustomiseDialog is aktive
        /// </summary>
        /// <returns>Status of the CustomiseDialog</returns>
        private bool IsCustomiseDialogActive()
        {
            // we need to read out WindowManagerService here otherwise we will get a 
            // NullReferenceException because IsCustomizeDialogActive is declared in 
            // the IBaseWindowManager-Interface.
            if (this._windowManager == null)
            {
                this._windowManager = ServiceManager.GetInstance().QueryService(WindowManagerService.GUID) as IWindowManager;
            }
            return (this._windowManager != null && this._windowManager.IsCustomizeDialogActive);
        }

        /// <summary>
        /// This function prevents handling of keyboard events if any toolbar has focus.
        /// </summary>
        /// <returns>True if a toolbar has focus, False otherwise.</returns>
        private bool CheckMenubarFocused()
        {
            IBarGUIManager guiBarManager = this._frameWindow.GuiBarManager;
            if (guiBarManager != null)
            {
                if (guiBarManager.HasFocusedBar())
                {
                    // A menubar has focus (not the buttonbar)
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if application has focus
        /// </summary>
        /// <returns>True/False</returns>
        private bool CheckHandleKeyStrokeBecauseOfActiveWindow()
        {
            try
            {
                // The hook handles keys only while the customize dialog is closed and the frame
                // window is enabled and holds focus.
                return (!this.IsCustomiseDialogActive()
                    && NativeAPI.IsWindowEnabled(this._frameWindow.Handle)
                    && this._frameWindow.HoldsFocus);
            }
            catch (ObjectDisposedException)
            {
                // The frame window may already be disposed while the application is closing.
                return false;
            }
        }

        private bool CheckIfActionCanFire(DFLKeyStrokeInfo keyStrokeInfo, ref bool withContext)
        {
            withContext = false;

            if (this._docWindowManager == null)
            {
                // lookup the document-window-manager.
                this._docWindowManager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as IDocumentWindowManager;
            }

            // When there is no document-window manager, the context is never checked and every
            // match counts as a no-context candidate.
            if (this._docWindowManager == null)
            {
                // without a document-window-manager we cann't check the context.
                return true;
            }
            
            KeyStrokeContext context = DFLKeyStrokeManager.GetContext(keyStrokeInfo);

            if (context != null)
            {
                // this keystoke has a context
                if (context.Enabled)
                {
                    // see if at least one document-window is registed at the context
                    if (context.GetRegisteredDocumentWindowsCount() == 0)
                    {
                        // yes, keystroke can be used without enabled document-window
                        withContext = true;
                        return true;
                    }

                    // A context that is enabled and has registered windows matches only when the
                    // active document is a DocumentWindow registered with it. Every other case,
                    // including a disabled context, returns false.
                    DocumentWindow currentDocWindow = this._docWindowManager.ActiveDocument as DocumentWindow;
                    if (currentDocWindow != null)
                    {
                        if (context.IsDocumentWindowRegistered(currentDocWindow))
                        {
                            // yes, active window is registed at the context
                            withContext = true;
                            return true;
                        }
                    }
                }
                return false;
            }

            // Entries without a context (windows, or actions that are not KeyStrokedAction) can
            // always fire and go into the no-context list.
            return true;
        }

        /// <summary>
        /// Observes the key event
        /// </summary>
        /// <param name="nCode">The hook code</param>
        /// <param name="wParam">The virtual key code of the pressed key</param>
        /// <param name="lParam">Additional key information</param>
        /// <returns>1 if the key stroke was handled and filtered, 0 otherwise</returns>
        private int KeyboardObserver(int nCode, int wParam, int lParam)
        {
            try
            {
                // A handler that fires raises this flag for the duration of Fire(), so key presses
                // that reach the hook while the command runs pass straight through instead of
                // re-entering the matching loop.
                if (this._ignoreSubsequentEvents || _enabled == false)
                {
                    return 0;
                }

                if (!this.CheckHandleKeyStrokeBecauseOfActiveWindow())
                {
                    return 0;
                }

                if (this.CheckMenubarFocused())
                {
                    // If a toolbar has focus, let the standard processing do its job.
                    return 0;
                }

                // The focus and screen saver checks run before the modifier state is read, so
                // _shift, _ctrl and _alt keep their last values whenever an earlier check returns
                // 0.
                int param = 0;
                // SystemParametersInfo writes 1 into param while the screen saver is running. Keys
                // pressed at that time are passed on unhandled.
                NativeAPI.SystemParametersInfo(NativeAPI.SPI_GETSCREENSAVERRUNNING, 0, ref param, 0);
                if (param == 1)
                {
                    return 0;
                }

                // The high-order bit of GetKeyState is set while a key is held, which makes the
                // short value negative. 0x10, 0x11 and 0x12 are the virtual-key codes for Shift,
                // Control and Alt.
                this._shift = (NativeAPI.GetKeyState(0x10) < 0);
                this._ctrl = (NativeAPI.GetKeyState(0x11) < 0);
                this._alt = (NativeAPI.GetKeyState(0x12) < 0);

                ArrayList withContextKeyStrokeInfos = new ArrayList();
                ArrayList withoutContextKeyStrokeInfos = new ArrayList();
                bool withContext = false;
                bool keyStrokeCouldFire = false;

                // Check if the last pressed key is within one of our KeyStrokes
                // Loop through the KeyInfo-List
                for (int i = 0; i < this._keyStrokeInfos.Count; i++)
                {
                    if (this._keyStrokeInfos[i] != null)
                    {
                        // Get Keys from KeyInfo Item
                        Keys activeKeys = this._keyStrokeInfos[i].ActiveKeys;
                        if (activeKeys != Keys.None)
                        {
                            // Split the keys into keycode and modifiers
                            int keyCode = Convert.ToInt32(activeKeys & Keys.KeyCode);
                            int modifierKeys = Convert.ToInt32(activeKeys & Keys.Modifiers);

                            // Check for F1 first: F1 is reserved for the help system
                            // and is never handled as a keystroke
                            if ((keyCode == wParam) && (keyCode == (int)Keys.F1))
                                return 0;

                            // now check if keycode matches
                            if ((keyCode == wParam) && (this.RequiredModifiersPressed(modifierKeys)))
                            {
                                keyStrokeCouldFire = true;
                                // withContext is reset to false on every call, so a value left
                                // over from an earlier entry cannot steer which list this entry
                                // goes into.
                                if (this.CheckIfActionCanFire(this._keyStrokeInfos[i], ref withContext))
                                {
                                    if (withContext)
                                    {
                                        withContextKeyStrokeInfos.Add(this._keyStrokeInfos[i]);
                                    }
                                    else
                                    {
                                        withoutContextKeyStrokeInfos.Add(this._keyStrokeInfos[i]);
                                    }
                                }
                            }
                        }
                    }
                } // for ( int i = 0; ...
                // Set as soon as key code and modifiers match, even if the context check then
                // rejects every candidate. In that case nothing fires, no warning appears and the
                // key passes through with 0.
                if (keyStrokeCouldFire)
                {
                    DFLKeyStrokeInfo keyStrokeInfoToFire = null;
                    // Exactly one candidate across both lists is fired. Two matches in one list,
                    // or one in each list, count as ambiguous and lead to the warning further
                    // down.
                    if (withContextKeyStrokeInfos.Count == 1 && withoutContextKeyStrokeInfos.Count == 0)
                    {
                        keyStrokeInfoToFire = (DFLKeyStrokeInfo)withContextKeyStrokeInfos[0];
                    }
                    else if (withContextKeyStrokeInfos.Count == 0 && withoutContextKeyStrokeInfos.Count == 1)
                    {
                        keyStrokeInfoToFire = (DFLKeyStrokeInfo)withoutContextKeyStrokeInfos[0];
                    }



                    int returnValue = 0;

                    if (keyStrokeInfoToFire != null)
                    {
                        this._ignoreSubsequentEvents = true;

                        // at click time the Session Explorer restores the key stroke action of action owner of last slected object,
                        // that action may be disabled at that time, so don't lose focus e.g. on Session Explorer click
                        Action action = keyStrokeInfoToFire.DesktopObject as Action;
                        // A disabled action still consumes the key when its KeyStroke asks for
                        // filtering (returns 1), but its command is not run.
                        if (action != null && action.Enabled == false)
                        {
                            returnValue = (keyStrokeInfoToFire.KeyStroke.FilterKeyStroke) ? 1 : 0;                  
                        }
                        else 
                        {
                            returnValue = keyStrokeInfoToFire.Fire();
                        }

                        this._ignoreSubsequentEvents = false;
                    }
                    else if (withContextKeyStrokeInfos.Count > 0 || withoutContextKeyStrokeInfos.Count > 0)
                    {
                        // the action can't be invoked because there are multiple keystroke-infos
                        ResourceManager rm = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", this.GetType().Assembly);
                        string title = rm.GetString("ShortcutUsedTitel");
                        string text = rm.GetString("ShortcutAmbiguity");
                        MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        returnValue = 0;
                    }
                    return returnValue;            
                }// if (keyStrokeCouldFire)
            }
            catch (Exception ex)
            {
                // A failing handler leaves the flag raised, so it is cleared here; otherwise every
                // later key press would be ignored. Returning 1 filters the key that caused the
                // exception.
                ExceptionReport.DoReport(ex);
                this._ignoreSubsequentEvents = false;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Checks if the modifier keys are currently pressed
        /// </summary>
        /// <param name="modifiers">Modifierkeys</param>
        /// <returns>True/False</returns>
        private bool RequiredModifiersPressed(int modifiers)
        {
            int alt = Convert.ToInt32(modifiers & Convert.ToInt32(Keys.Alt));
            int control = Convert.ToInt32(modifiers & Convert.ToInt32(Keys.Control));
            int shift = Convert.ToInt32(modifiers & Convert.ToInt32(Keys.Shift));

            // Each modifier has to match exactly. Ctrl+S does not fire on Ctrl+Shift+S, and an
            // entry without Alt is rejected while Alt is held.
            if (((alt == 0) && this._alt) || ((alt != 0) && !this._alt))
            {
                return false;
            }
            if (((control == 0) && this._ctrl) || ((control != 0) && !this._ctrl))
            {
                return false;
            }
            if (((shift == 0) && this._shift) || ((shift != 0) && !this._shift))
            {
                return false;
            }

            return true;
        }

        private void PanelApplicationStartedEventHandler(int processID)
        {
            this._alt = false;
            this._ctrl = false;
            this._shift = false;
        }

        public void LogDuplicateDefaultWarning(DesktopObject o1, DesktopObject o2, Keys defaultKeys)
        {
            // When either object is missing or the default is Keys.None, nothing is logged.
            if ((o1 == null) || (o2 == null) || (defaultKeys == Keys.None))
            {
                return;
            }
            if (TraceMessageEvent.IsEnabled() == true)
            {
                StringBuilder strb = new StringBuilder();

                strb.Append("Keystroke Warning Duplicate default; ");
                strb.Append(defaultKeys.ToString());

                strb.Append("; ");
                strb.Append(this.GetID(o1));
                strb.Append("; ");

                // This assumes both objects have an AttachedDesktopObjectPool.
                if (o1.AttachedDesktopObjectPool.OwnerObject != null)
                    strb.AppendFormat("owner is {0}; ", o1.AttachedDesktopObjectPool.OwnerObject.GetType());
                else
                    strb.Append("No owner info; ");

                strb.Append(this.GetID(o2));

                strb.Append("; ");

                if (o2.AttachedDesktopObjectPool.OwnerObject != null)
                    strb.AppendFormat("owner is {0}", o2.AttachedDesktopObjectPool.OwnerObject.GetType());
                else
                    strb.Append("No owner info");

                TraceMessageEvent.Raise(strb.ToString());
            }
        }

        public string GetID(DesktopObject desktopObject)
        {
            string id = string.Empty;
            // The id is the pool GUID followed by the AccessPath. An object with no pool or an
            // empty AccessPath gets an empty id, so all such objects share a single entry in
            // FindKeyStrokeInfo.
            if (desktopObject != null && desktopObject.AttachedDesktopObjectPool != null && !string.IsNullOrEmpty(desktopObject.AccessPath))
            {
                id = desktopObject.AttachedDesktopObjectPool.GUID;
                id += desktopObject.AccessPath;
            }

            return id;
        }

        public DFLKeyStrokeInfo FindKeyStrokeInfo(string id)
        {
            for (int i = 0; i < this._keyStrokeInfos.Count; i++)
            {
                if (this._keyStrokeInfos[i] != null)
                {
                    // Id is read for every non-null entry, so each stored entry needs a non-null
                    // Id or this call throws.
                    if (this._keyStrokeInfos[i].Id.Equals(id))
                    {
                        return this._keyStrokeInfos[i];
                    }
                }
            }
            return null;
        }

        private static KeyStrokeContext GetContext(DFLKeyStrokeInfo keyStrokeInfo)
        {
            if (keyStrokeInfo == null)
            {
                return null;
            }

            DFLKeyStrokeInfoAction keyStrokeInfoAction = keyStrokeInfo as DFLKeyStrokeInfoAction;
            if (keyStrokeInfoAction == null)
            {
                return null;
            }

            KeyStrokedAction keyStrokedAction = keyStrokeInfoAction.Action as KeyStrokedAction;
            if (keyStrokedAction == null)
            {
                return null;
            }

            // This assumes every KeyStrokedAction has a KeyStrokeContext. The result is null when
            // Reference is not a KeyStrokeContext.
            return keyStrokedAction.KeyStrokeContext.Reference as KeyStrokeContext;
        }

        /// <summary>
        /// Searches KeyStroke-Info object with equal key combination.
        /// Is used to find assigned hotkeys in the registry.
        /// </summary>
        /// <param name="keys">Keys to compare</param>
        /// <param name="exclude">A key stroke info which should not be considered</param>
        public DFLKeyStrokeInfo FindKeyStrokeInfo(Keys keys, DFLKeyStrokeInfo exclude)
        {
            if (keys == Keys.None)
            {
                return null;
            }

            // first we extract the context from our KeyStrokeInfo to 
            // find only KeyStrokeInfo items with the same KeyStrokeContext
            // for visual studio support
            KeyStrokeContext keyStrokeContextExclude = DFLKeyStrokeManager.GetContext(exclude);

            // Search for current keys in the active keys
            for (int i = 0; i < this._keyStrokeInfos.Count; i++)
            {
                if (this._keyStrokeInfos[i] != null)
                {
                    // Only entries that share the excluded entry's context count as a conflict;
                    // the contexts are compared by reference. With exclude null, the reference
                    // context is null, so only entries without a context match.
                    if (keys == this._keyStrokeInfos[i].ActiveKeys)
                    {
                        // exclude == null already makes the inequality true, so this test alone
                        // decides whether an entry is skipped.
                        if (exclude == null || exclude != this._keyStrokeInfos[i])
                        {
                            KeyStrokeContext keyStrokeContextKeyStrokeInfo = DFLKeyStrokeManager.GetContext(this._keyStrokeInfos[i]);

                            if (keyStrokeContextExclude == keyStrokeContextKeyStrokeInfo)
                            {
                                return this._keyStrokeInfos[i];
                            }
                        }
                    }
                }
            }
            return null;
        }

        public DFLKeyStrokeInfo FindKeyStrokeInfoDefaultKeys(Keys keys, DFLKeyStrokeInfo exclude)
        {
            if (keys == Keys.None)
            {
                return null;
            }

            // first we extract the context from our KeyStrokeInfo to 
            // find only KeyStrokeInfo items with the same KeyStrokeContext
            // for visual studio support
            KeyStrokeContext keyStrokeContextExclude = DFLKeyStrokeManager.GetContext(exclude);

            // Search for current keys in the default keys
            for (int i = 0; i < this._keyStrokeInfos.Count; i++)
            {
                if (this._keyStrokeInfos[i] != null)
                {
                    if (keys == this._keyStrokeInfos[i].DefaultKeys)
                    {
                        if (exclude == null || exclude != this._keyStrokeInfos[i])
                        {
                            KeyStrokeContext keyStrokeContextKeyStrokeInfo = DFLKeyStrokeManager.GetContext(this._keyStrokeInfos[i]);

                            if (keyStrokeContextExclude == keyStrokeContextKeyStrokeInfo)
                            {
                                return this._keyStrokeInfos[i];
                            }
                        }
                    }
                }
            }
            return null;
        }
        #endregion PROTECTEDMETHODS

        #region PRIVATEFIELDS

        private readonly DFLKeyboardHook _keyboardHook;
        private readonly DFLFrameWindow _frameWindow;

        private bool _shift;
        private bool _ctrl;
        private bool _alt;

        private readonly object _lockColl = new object();

        private bool _ignoreSubsequentEvents = false;
        private bool _enabled = true;
        private bool _checkPersistedKeyStroke = true;

        private IWindowManager _windowManager;
        private IDocumentWindowManager _docWindowManager;
        private readonly List<DFLKeyStrokeInfo> _keyStrokeInfos = new List<DFLKeyStrokeInfo>();

        #endregion PRIVATEFIELDS

        protected SharedMemory.SharedMemory _customiseDialogActive;
    }
    #endregion CLASS DFLKeyStrokeManager
}
