using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Xml;
using Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.GlobalObjects;
using Callalor.DDP.FoundationObjects.Services;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DDPMenuLoader
{
    public class DDPMenuLoaderManager
    {
        #region service creation
        private static readonly ServicesCreationManager<DDPMenuLoaderManager> _serviceCreationManager = new ServicesCreationManager<DDPMenuLoaderManager>();
        private DesktopObjectPool _desktopObjectPool;

        public static DDPMenuLoaderManager GetInstance()
        {
            return _serviceCreationManager.GetServiceInstance();
        }
        #endregion

        /// <summary>
        /// Links a menu view item to the action it should finally run, and to the temporary
        /// placeholder action shown until that action's assembly is loaded.
        /// </summary>
        private class DelayActionData
        {
            internal DelayActionData(string realActionGUID, string viewItemGUID)
            {
                this._realActionGUID = realActionGUID;
                this._viewItemGUID = viewItemGUID;
            }

            private readonly string _realActionGUID;
            private readonly string _viewItemGUID;
            /// <summary>
            /// Set only when DesktopStarted_CheckDelayedActions creates the placeholder; null until
            /// then.
            /// </summary>
            private string _tempActionGUID;

            public string RealActionGUID
            {
                get
                {
                    return _realActionGUID;
                }
            }

            public string TempActionGUID
            {
                get
                {
                    return _tempActionGUID;
                }
                set
                {
                    _tempActionGUID = value;
                }
            }

            public string ViewItemGUID
            {
                get
                {
                    return _viewItemGUID;
                }
            }

            /// <summary>
            /// The DelayedText of the ActionViewItem defining a DelayedTokenActionReference.<br></br>
            /// This text is shown in the appliaction launcher, until the assembly is loaded.
            /// </summary>
            private string _delayedText;

            /// <summary>
            /// The DelayedText of the ActionViewItem defining a DelayedTokenActionReference.<br></br>
            /// This text is shown in the appliaction launcher, until the assembly is loaded.
            /// </summary>
            public string DelayedText
            {
                get
                {
                    return _delayedText;
                }
                set
                {
                    _delayedText = value;
                }
            }

            /// <summary>
            /// The names of the Assembly from which to load the Action (DelayedTokenActionReference)
            /// </summary>
            private string _delayedAssembly;

            /// <summary>
            /// The names of the Assembly from which to load the Action (DelayedTokenActionReference)
            /// </summary>
            public string DelayedAssembly
            {
                get
                {
                    return _delayedAssembly;
                }
                set
                {
                    _delayedAssembly = value;
                }
            }
        }

        /// <summary>
        /// Contains all DelayActionData, required to delayloading applications
        /// </summary>
        private readonly SortedList<string, DelayActionData> _actionList = new SortedList<string, DelayActionData>();

        /// <summary>
        /// Is used to register the delay action of the ApplicationAction, which has been clicked.
        /// </summary>
        private string _callerDelayGUID = string.Empty;

        /// <summary>
        /// Is used to register the ViewItem of the ApplicationAction, which has been clicked.
        /// </summary>
        private string _viewItemCallerGuid = string.Empty;

        /// <summary>
        /// Is used to prevent calculation of already registered ViewItems.
        /// </summary>
        private readonly StringCollection _dropGuidList = new StringCollection();

        public DesktopObjectPool DesktopObjectPool
        {
            get
            {
                return _desktopObjectPool;
            }
            set
            {
                _desktopObjectPool = value;
            }
        }

        /// <summary>
        /// Runs through the XML file and sets the needed values in _actionList
        /// </summary>
        /// <param name="xmlPath"> The loader configuration file path </param>
        public void Init(string xmlPath, string menuDefinitionPath)
        {
            // The order matters: the DesktopStarted handler and the override managers must exist
            // before the pool loads the menu, so overrides see the actions as they are created.
            try
            {
                // connect to the DesktopStarted event
                var deskMngService = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
                // Throws NullReferenceException if the frame manager service is absent; this is
                // wrapped below as InitException.
                deskMngService.Events.DesktopStarted += DesktopStarted_CheckDelayedActions;

                var doc = new XmlDocument();
                doc.Load(xmlPath);
                XmlNodeList actionOverrides = doc.SelectNodes("//Actions");
                XmlNodeList actionGroupOverrides = doc.SelectNodes("//ActionGroup");

                DDPActionGroupOverridesManager.GetInstance().Init(actionGroupOverrides);
                DDPActionObserverManager.GetInstance().Init(actionOverrides);
                _desktopObjectPool.Load(menuDefinitionPath);

                SetupDelayedActions(menuDefinitionPath);
            }
            catch (Exception ex)
            {
                // Any failure, such as a bad path, surfaces as one
                // InitException that keeps the original as the inner exception.
                throw new InitException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs once the desktop is up. View items whose reference is still unresolved get a
        /// placeholder; the rest were resolved elsewhere and are dropped from tracking.
        /// </summary>
        private void DesktopStarted_CheckDelayedActions(object sender, EventArgs args)
        {
            ArrayList deleteList = new ArrayList();

            // replace now the delayed actions with the real ones
            foreach (DelayActionData actionData in _actionList.Values)
            {
                // Expects the view item to be registered; if it is not, the cast gives null and
                // the next line throws.
                ActionViewItem view = GlobalObjectManager.GetInstance().Get(actionData.ViewItemGUID) as ActionViewItem;
                if (view.ActionReference.Reference == null)
                {
                    CommandAction newAction = _desktopObjectPool.NewCommandAction();
                    newAction.IsCustomizable = false;  // does not need the reaction of the tokencommandaction
                    newAction.Text.Token = actionData.DelayedText;
                    newAction.Click += DelayedLoad_Click;
                    // A fresh GUID lets DelayedLoad_Click find which DelayActionData was clicked.
                    newAction.GUID = Guid.NewGuid().ToString();  // GUID required for identification
                    _desktopObjectPool.Actions.Add(newAction);
                    actionData.TempActionGUID = newAction.GUID;
                    view.ActionReference.SetByObject(newAction);
                }
                else
                {
                    // this is just a reset of a DelayedTokenActionReference which is defined
                    // in the ActiveScreen (desktop) (i.e. Frame DesktopStartMenu)
                    deleteList.Add(actionData.ViewItemGUID);
                }
            }
            // remove now the actions of the desktop definition
            foreach (string guid in deleteList)
            {
                // Done after the loop because removing from a SortedList while enumerating its
                // Values throws.
                _actionList.Remove(guid);
            }
        }

        /// <summary>
        /// Is used to set needed informations in the _actionList
        /// </summary>
        /// <param name="menuDefinitionPath"></param>
        private void SetupDelayedActions(string menuDefinitionPath)
        {
            var docMenuDef = new XmlDocument();
            docMenuDef.Load(menuDefinitionPath);

            XmlNodeList actionViewItemList = docMenuDef.GetElementsByTagName("ActionViewItem");

            foreach (XmlNode viewItemNode in actionViewItemList)
            {
                // A view item without a GUID attribute throws here rather than being skipped.
                string viewItemGUID = viewItemNode.Attributes["GUID"].Value;
                if (viewItemGUID != string.Empty)
                {
                    foreach (XmlNode childNode in viewItemNode.ChildNodes)
                    {
                        if (!(childNode is XmlElement)) continue;
                        XmlNodeList realActionList = ((XmlElement) childNode).GetElementsByTagName("ReferenceByGUID");
                        foreach (XmlNode childOfChild in realActionList)
                        {
                            string realActionGUID = childOfChild.Attributes["GUID"].Value;
                            DelayActionData data = new DelayActionData(realActionGUID, viewItemGUID);
                            // A second ReferenceByGUID under the same view item reuses its GUID as
                            // key, so Add throws.
                            _actionList.Add(data.ViewItemGUID, data);

                            XmlAttribute xmlAttribute = childOfChild.Attributes.GetNamedItem("DelayedText") as XmlAttribute;
                            // Missing attributes fall back to fixed texts; the assembly fallback
                            // will never match a loader, which leads to the error box on click.
                            data.DelayedText = xmlAttribute == null ? "DELAYED LOAD" : xmlAttribute.Value;
                            xmlAttribute = childOfChild.Attributes.GetNamedItem("DelayedAssembly") as XmlAttribute;
                            data.DelayedAssembly = xmlAttribute == null ? "Undefined Assembly in Menu definition" : xmlAttribute.Value;
                            GlobalObjectManager.GetInstance().AddObserver(ObjectAddedHandler, realActionGUID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the placeholder's data, then loads the matching application, which must be marked
        /// for delayed loading; the real command runs later in ApplMngDesktopApplicationLoaded.
        /// </summary>
        private void DelayedLoad_Click(object sender, EventArgs args)
        {
            // Load the (delayed) assembly
            IDesktopApplicationManager desktopAppMngService = ServiceManager.GetInstance().QueryService(DesktopApplicationManagerService.GUID) as IDesktopApplicationManager;
            DFLDesktopApplicationManager fl_desktopAppMngService = desktopAppMngService as DFLDesktopApplicationManager;
            IList<DFLDesktopApplicationLoader> appLoadingInfos = fl_desktopAppMngService.LoadingSequenceApplicationList;
            DFLDesktopApplicationLoader desktopApplLoader = null;
            Action a = sender as Action;
            DelayActionData dda = null;
            // get the DelayActionData, triggered by the delayed action (ViewItemActionReference)
            foreach (DelayActionData testDA in _actionList.Values)
            {
                if (testDA.TempActionGUID == a.GUID)
                {
                    dda = testDA;
                    break;
                }
            }
            // need it later to trigger, if the needed action is added
            _callerDelayGUID = a.GUID;

            foreach (DFLDesktopApplicationLoader dsktpAppLoader in appLoadingInfos)
            {
                // dda is null if the sender is not a known placeholder, and this line then throws.
                if (dsktpAppLoader.AssemblyName == dda.DelayedAssembly && dsktpAppLoader.DelayedLoad)
                {
                    desktopApplLoader = dsktpAppLoader;
                    break;
                }
            }
            if (null != desktopApplLoader)
            {
                // Subscribed before loading so the loaded event is not missed; the handler
                // unsubscribes itself.
                fl_desktopAppMngService.DesktopApplicationLoaded += ApplMngDesktopApplicationLoaded;
                Cursor.Current = Cursors.WaitCursor;
                desktopApplLoader.LoadApplication(desktopApplLoader.AssemblyName, desktopApplLoader.TypeName);
                fl_desktopAppMngService.CreateDesktopApplication(desktopApplLoader);
            }
            else
            {
                MessageBox.Show("The application to be loaded (" + dda.DelayedAssembly + ") was not defined (delayed=true) in the loading sequences!", "Error");
            }
        }

        /// <summary>
        /// Runs the real action for the clicked view item once, then resets the click state and
        /// drops the entries that were resolved.
        /// </summary>
        private void ApplMngDesktopApplicationLoaded(object sender, DesktopApplicationLoadedEventArgs args)
        {
            IDesktopApplicationManager desktopAppMngService = ServiceManager.GetInstance().QueryService(DesktopApplicationManagerService.GUID) as IDesktopApplicationManager;
            DFLDesktopApplicationManager fl_desktopAppMngService = desktopAppMngService as DFLDesktopApplicationManager;
            fl_desktopAppMngService.DesktopApplicationLoaded -= ApplMngDesktopApplicationLoaded;

            {
                if (!string.IsNullOrEmpty(_viewItemCallerGuid))
                {
                    // SortedList indexer throws KeyNotFoundException if the key is absent, so the
                    // null check below never catches a missing entry.
                    DelayActionData action = _actionList[_viewItemCallerGuid];
                    if (null != action)
                    {
                        Action action1 = GlobalObjectManager.GetInstance().Get(action.RealActionGUID) as Action;
                        if (null != action1)
                        {
                            Type type = action1.GetType();
                            // CommandAction itself and its derived types are clicked here.
                            if (typeof(CommandAction).IsAssignableFrom(type))
                            {
                                ((CommandAction)((object)action1)).DoClick();
                            }
                        }
                    }
                }
            }
            // Cleared so that a later object-added event is not taken for this click.
            _viewItemCallerGuid = _callerDelayGUID = string.Empty;
            foreach (string guid in _dropGuidList)
            {
                _actionList.Remove(guid);
            }
            _dropGuidList.Clear();
        }

        /// <summary>
        /// Called when a referenced real action appears. Each view item that waits for it gets the
        /// real action instead of its placeholder, and is then marked for removal.
        /// </summary>
        private void ObjectAddedHandler(object sender, ObjectAddedRemovedArgs args)
        {
            string guid = args.GUID;
            Action a = args.Object as Action;

            foreach (DelayActionData dda in _actionList.Values)
            {
                // The drop list check keeps one view item from being rebound twice before the
                // cleanup runs.
                if (dda.RealActionGUID == guid && !_dropGuidList.Contains(dda.ViewItemGUID))
                {
                    ActionViewItem actionViewItem = GlobalObjectManager.GetInstance().Get(dda.ViewItemGUID) as ActionViewItem;
                    // in this situation we take the GUIDs
                    // if reference was done later via assignment, the reference is in the DesktopObjectPool (GUID == "")
                    if (dda.TempActionGUID == _callerDelayGUID)
                    {
                        _viewItemCallerGuid = dda.ViewItemGUID;
                    }
                    if (null != actionViewItem)
                    {
                        if (!string.IsNullOrEmpty(actionViewItem.ActionReference.GUID))
                        {
                            // Removes the placeholder action from the pool so it does not stay in
                            // the action list after the rebinding.
                            _desktopObjectPool.Actions.Remove(actionViewItem.ActionReference.GUID);
                        }
                        actionViewItem.ActionReference.SetByObject(a);
                        _dropGuidList.Add(dda.ViewItemGUID);
                    }
                }
            }
        }
    }
}
