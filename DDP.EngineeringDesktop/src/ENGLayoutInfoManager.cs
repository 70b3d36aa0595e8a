/*
 * Keeps per-layout records of where tool windows and document windows sit, and moves those records
 * between the live window managers and an XML state stream. Records live in two dictionaries keyed
 * by GetKey's perspective-plus-layout-name string. Each entry holds a WindowLayout whose Infos map
 * window keys to ENGLayoutInfo objects, plus layout-wide data: MDI state for documents, screen
 * working area for tool windows. UpdateLayoutInfos and its halves pull current state from the
 * window creators into those maps, SaveStateInfo and WriteLayoutInformation serialize one
 * dictionary, and ReadStateInfo rebuilds it from text carrying the same Version value. The
 * CheckFor...Change methods compare live window state with the stored records to decide whether a
 * layout has changed.
 */
namespace Callalor.DDP.EngineeringDesktop
{
    using System;
    using System.Xml;
    using System.Drawing;
    using System.IO;
    using System.Collections.Generic;
    using System.Collections;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Globalization;

    using DDP.XmlDoc;
    using DDP.CoreServices;
    using DDP.FoundationObjects;
    using DDP.FoundationObjects.Services;
    using DDP.DesktopObjects;
    using DDP.DesktopObjects.Windows;
    using DDP.EngineeringDesktop.WindowsImplementation;
    using DDP.EngineeringDesktop.DesktopLayoutManagerImplementation;
    using DDP.DesktopServices.DesktopLayoutManager;
    using DDP.DesktopFoundationLayer;
    using DDP.DesktopServices.ToolWindowManager;
    using DDP.DesktopServices.DocumentWindowManager;

    #region class ENGLayoutInfoManager

    /// <summary>
    /// Almost every lookup first turns a layout ID into a key with GetKey, so entries saved under
    /// one perspective are not seen while another perspective is current.
    /// </summary>
    internal class ENGLayoutInfoManager
    {
        /// <summary>
        /// These are the attribute names on each Layout element: mdi goes on document-window
        /// layouts and the two working-area names on tool-window layouts. WriteLayoutInformation
        /// writes them and ReadStateInfo reads them, so renaming one side breaks round-tripping of
        /// saved state.
        /// </summary>
        private const string tokenMdi = "mdi";
        private const string tokenWorkingAreaWidth = "workingAreaWidth";
        private const string tokenWorkingAreaHeight = "workingAreaHeight";

        // Current version of layouts states data
        private const int _currVersion = 2;

        /// <summary>
        /// Supplies the current LayoutID and perspective ID and turns layout IDs into names; GetKey
        /// and most methods dereference it without a null check.
        /// </summary>
        private readonly ENGDesktopLayoutManager _desktopLayoutManager;
        private readonly IToolWindowManager _toolWindowManager;
        private readonly IDocumentWindowManager _documentWindowManager;
        /// <summary>
        /// This is the same object as _toolWindowManager, viewed as ENGWindowManager to reach
        /// IsTabbedMDI and the WindowCollection of creators indexed by window key. It is null if
        /// the service is of another type.
        /// </summary>
        private readonly ENGWindowManager _windowManager;

        //layouts are stored in a dictionary where high-level access is by layout-name
        // which includes both level 1 and level 2 id info.
        private readonly Dictionary<string, ToolWindowLayout> _toolWindowsLayouts = new Dictionary<string, ToolWindowLayout>();
        /// <summary>
        /// The outer key is GetKey's result and the inner Infos map each window key to its record.
        /// The two dictionaries are filled, cleared, saved and read independently, so a layout may
        /// exist in one and not the other.
        /// </summary>
        private readonly Dictionary<string, DocumentWindowLayout> _documentWindowsLayouts = new Dictionary<string, DocumentWindowLayout>();

        // DT 1613470,information from previous saved info or loaded from file
        private int _fileVersion;

        public ENGLayoutInfoManager()
        {
            // Services are fetched once, here. The 'as' casts give null instead of throwing when a
            // service is missing or of another type, and later methods use these fields without
            // checking.
            this._desktopLayoutManager = ServiceManager.GetInstance().QueryService(DesktopLayoutManagerService.GUID) as ENGDesktopLayoutManager;
            this._toolWindowManager = ServiceManager.GetInstance().QueryService(ToolWindowManagerService.GUID) as IToolWindowManager;
            this._documentWindowManager = ServiceManager.GetInstance().QueryService((DocumentWindowManagerService.GUID)) as IDocumentWindowManager;
            this._windowManager = this._toolWindowManager as ENGWindowManager;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// GetLayoutInfo
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal ENGLayoutInfo GetLayoutInfo(string id)
        {
            // A null or empty layout ID would be replaced by the current one inside GetKey anyway,
            // so both overloads give the same answer for the current layout.
            return this.GetLayoutInfo(_desktopLayoutManager.LayoutID, id);
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// GetLayoutInfo
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal ENGLayoutInfo GetLayoutInfo(string layoutID, string id)
        {
            // Tool windows are searched before document windows, so if the same id is stored in
            // both maps the tool-window record is returned. A missing map for either kind just
            // moves the search on, and null means no record in either.
            string layoutKey = this.GetKey(layoutID);

            //first check tool layouts
            Dictionary<string, ENGLayoutInfo> toolWindowsLayoutInfos = this.GetToolWindowsLayoutInfos(layoutKey);
            ENGLayoutInfo info;
            if (toolWindowsLayoutInfos != null && toolWindowsLayoutInfos.TryGetValue(id, out info))
            {
                return info;
            }

            Dictionary<string, ENGLayoutInfo> docWindowsLayoutInfos = this.GetDocumentWindowLayoutInfos(layoutKey);
            if (docWindowsLayoutInfos != null && docWindowsLayoutInfos.TryGetValue(id, out info))
            {
                return info;
            }

            return null;
        }

        /// <summary>
        /// Always looks in the current layout and returns true if the id is a key in either the
        /// document or the tool map; it returns false when neither map exists.
        /// </summary>
        internal bool IsThereLayoutInfo(string id)
        {
            Dictionary<string, ENGLayoutInfo> docWindowsLayoutInfos = this.GetDocumentWindowLayoutInfos(this.GetKey(_desktopLayoutManager.LayoutID));
            bool exists = false;
            if (docWindowsLayoutInfos != null)
            {
                exists = docWindowsLayoutInfos.ContainsKey(id);
            }
            if (!exists)
            {
                Dictionary<string, ENGLayoutInfo> toolWindowsLayoutInfos = this.GetToolWindowsLayoutInfos(this.GetKey(_desktopLayoutManager.LayoutID));
                exists = (toolWindowsLayoutInfos != null && toolWindowsLayoutInfos.ContainsKey(id));
            }
            return exists;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// RegisterLayoutInfo
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void RegisterLayoutInfo(ENGLayoutInfo info)
        {
            // Null infos and a missing current layout are silently ignored, so registration before
            // any layout is active has no effect.
            if (info == null)
            {
                return;
            }

            string layoutKey = this.GetKey(_desktopLayoutManager.LayoutID);
            if (string.IsNullOrEmpty(layoutKey))
            {
                return;
            }

            // An info without an Id is stored under its AccessPath, and that value is written back
            // into info.Id, so the caller's object is changed.
            if (string.IsNullOrEmpty(info.Id))
            {
                info.Id = info.AccessPath;
            }

            Dictionary<string, ENGLayoutInfo> layoutInfos;
            // The runtime type picks the map: ENGToolWindowLayoutInfo goes to tool windows, and
            // any other ENGLayoutInfo goes to document windows. The layout entry is created if
            // this layout has none yet.
            if (info is ENGToolWindowLayoutInfo)
            {
                layoutInfos = this.GetOrCreateToolWindowLayoutInfos(layoutKey);
            }
            else
            {
                layoutInfos = this.GetOrCreateDocumentWindowLayoutInfos(layoutKey);
            }

            // Remove-then-Add makes registration replace an existing record with the same Id
            // instead of throwing on a duplicate key.
            if (layoutInfos.ContainsKey(info.Id))
            {
                layoutInfos.Remove(info.Id);
            }
            layoutInfos.Add(info.Id, info);
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// DeleteToolWinLayoutInfos
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void DeleteToolWinLayoutInfos(string layoutID)
        {
            // Only records whose key matches a tool window currently held by the tool window
            // manager are removed. Records for windows not open now stay, and the layout entry
            // itself stays in _toolWindowsLayouts.
            string layoutKey = this.GetKey(layoutID);
            Dictionary<string, ENGLayoutInfo> layoutInfos = this.GetToolWindowsLayoutInfos(layoutKey);
            if (layoutInfos == null)
            {
                return;
            }

            for (int i = 0; i < _toolWindowManager.ToolWindows.Count; ++i)
            {
                ToolWindow window = _toolWindowManager.ToolWindows.GetAt(i);
                string infoKey = DFLUtils.GetWindowKey(window);

                if (layoutInfos.ContainsKey(infoKey))
                {
                    layoutInfos.Remove(infoKey);
                }
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// RemoveDocumentWindowsLayoutInfo
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void RemoveDocumentWindowsLayoutInfo(string layoutID)
        {
            // The key is built as the layout ID itself followed by its name, not with GetKey's
            // perspective prefix, so an entry goes only if it was stored under exactly that
            // string. A null or empty layoutID removes nothing, although the name lookup still
            // runs first.
            string layout = layoutID;
            layout += this._desktopLayoutManager.GetNameFromLayoutID(layoutID);

            if (!string.IsNullOrEmpty(layoutID))
            {
                this._documentWindowsLayouts.Remove(layout);
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// RemoveToolWindowsLayoutInfo
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void RemoveToolWindowsLayoutInfo(string layoutID)
        {
            // Uses the same key rule as RemoveDocumentWindowsLayoutInfo, applied to the
            // tool-window dictionary; the whole layout entry goes, including its working-area
            // data.
            string layout = layoutID;
            layout += this._desktopLayoutManager.GetNameFromLayoutID(layoutID);

            if (!string.IsNullOrEmpty(layoutID))
            {
                this._toolWindowsLayouts.Remove(layout);
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// DeleteDocWinLayoutInfos
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void DeleteDocWinLayoutInfos(string layoutID)
        {
            // Mirrors DeleteToolWinLayoutInfos for the documents currently listed by the document
            // window manager; records of documents not open now are kept.
            string layoutKey = this.GetKey(layoutID);
            Dictionary<string, ENGLayoutInfo> layoutInfos = this.GetDocumentWindowLayoutInfos(layoutKey);
            if (layoutInfos == null)
            {
                return;
            }

            for (int i = 0; i < _documentWindowManager.Documents.Count; ++i)
            {
                DocumentWindow window = _documentWindowManager.Documents.GetAt(i);
                string infoKey = DFLUtils.GetWindowKey(window);

                if (layoutInfos.ContainsKey(infoKey))
                {
                    layoutInfos.Remove(infoKey);
                }
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// UpdateLayoutInfos
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void UpdateLayoutInfos(string layoutID)
        {
            // Document records are refreshed before tool records. Each half creates the layout
            // entry if it is missing, so calling this for a new layout ID adds a layout to both
            // dictionaries.
            UpdateDocWinLayoutInfos(layoutID);
            UpdateToolWinLayoutInfos(layoutID);
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// UpdateDocWinLayoutInfos
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void UpdateDocWinLayoutInfos(string layoutID)
        {
            string layoutKey = this.GetKey(layoutID);
            // Because GetOrCreate is used, a layout ID with no stored layout gets an empty one
            // here before the refresh runs.
            Dictionary<string, ENGLayoutInfo> documentWindowLayout = this.GetOrCreateDocumentWindowLayoutInfos(layoutKey);
            if (documentWindowLayout != null)
            {
                //set unbound to true for everything...then anything still having window or tab as
                //a parent won't be deleted.
                IDictionaryEnumerator enumerator = documentWindowLayout.GetEnumerator();
                // Only each value's UnBound flag changes while enumerating; adding or removing
                // keys inside this loop would invalidate the enumerator.
                while (enumerator.MoveNext())
                {
                    ENGLayoutInfo info = (enumerator.Value as ENGLayoutInfo);
                    if (info != null)
                    {
                        info.UnBound = true;
                    }
                }

                // The private overload then walks the open documents, creating, refreshing or
                // removing records. RemoveUnboundDocWinLayoutInfos later drops whatever is still
                // flagged.
                this.UpdateDocWinLayoutInfos(documentWindowLayout);
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// UpdateToolWinLayoutInfos
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void UpdateToolWinLayoutInfos(string layoutID)
        {
            string layoutKey = this.GetKey(layoutID);
            // Tool records get flagged the same way, but this class has a removal pass only for
            // document records, so flagged tool records stay in the map.
            Dictionary<string, ENGLayoutInfo> toolWindowLayout = this.GetOrCreateToolWindowLayoutInfos(layoutKey);
            if (toolWindowLayout != null)
            {
                //set unbound to true for everything...then anything still having window or tab as
                //a parent won't be deleted.
                IDictionaryEnumerator enumerator = toolWindowLayout.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    ENGLayoutInfo info = (enumerator.Value as ENGLayoutInfo);
                    if (info != null)
                    {
                        info.UnBound = true;
                    }
                }

                this.UpdateToolWinLayoutInfos(toolWindowLayout);
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// RemoveUnboundDocWinLayoutInfos
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void RemoveUnboundDocWinLayoutInfos(string layoutID)
        {
            string layoutKey = this.GetKey(layoutID);
            // Creates the layout if it is missing, then removes every record whose UnBound flag is
            // still set. This follows UpdateDocWinLayoutInfos(string), which sets the flag on all
            // records first; without that pass the flags hold whatever they were last set to.
            Dictionary<string, ENGLayoutInfo> documentWindowLayout = this.GetOrCreateDocumentWindowLayoutInfos(layoutKey);
            if (documentWindowLayout == null)
            {
                return;
            }

            RemoveUnboundDocWinLayoutInfos(documentWindowLayout);
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// ClearAllInfo
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void ClearAllInfo()
        {
            // Drops every layout of both kinds for every perspective; the version read last stays
            // in _fileVersion.
            this._documentWindowsLayouts.Clear();
            this._toolWindowsLayouts.Clear();
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// ClearInfoForPerspective
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void ClearInfoForPerspective(string perspectiveGuid)
        {
            // Keeps only entries whose key begins with perspectiveGuid, compared
            // case-insensitively under the invariant culture, and removes all the others. For
            // example, with keys 'P1Main' and 'P2Main' and perspectiveGuid 'p1', only 'P2Main' is
            // removed. This works because GetKey puts the perspective ID at the start of every
            // key.
            List<string> listToDelete = new List<string>();

            //Deleting tool windows layouts info
            foreach (string key in this._toolWindowsLayouts.Keys)
            {
                if (!key.StartsWith(perspectiveGuid, true, CultureInfo.InvariantCulture))
                {
                    listToDelete.Add(key);
                }
            }
            // Keys are gathered first and removed afterwards because removing from a Dictionary
            // while enumerating its Keys throws InvalidOperationException.
            foreach (string s in listToDelete)
            {
                this._toolWindowsLayouts.Remove(s);
            }
            // The list is emptied so that the document pass removes only the keys it collects
            // itself.
            listToDelete.Clear();

            //DT 808055
            //Deleting document windows layouts info
            foreach (string key in this._documentWindowsLayouts.Keys)
            {
                if (!key.StartsWith(perspectiveGuid, true, CultureInfo.InvariantCulture))
                {
                    listToDelete.Add(key);
                }
            }
            foreach (string s in listToDelete)
            {
                this._documentWindowsLayouts.Remove(s);
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// ClearDocumentWindowsInfo
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void ClearDocumentWindowsInfo()
        {
            this._documentWindowsLayouts.Clear();
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// ClearToolWindowsInfo
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void ClearToolWindowsInfo()
        {
            this._toolWindowsLayouts.Clear();
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// SaveStateInfo
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void SaveStateInfo(XmlTextWriter writer, LayoutType layoutType)
        {
            // Writes one States element that carries Version set to _currVersion and holds one
            // Layout element per key of the chosen dictionary. ReadStateInfo accepts the text back
            // only when that Version matches. The writer is not flushed or closed here.
            writer.WriteStartElement("States");

            // 1698764, write information about file version to layout info state
            writer.WriteStartAttribute("", "Version", "");
            writer.WriteString(_currVersion.ToString());
            writer.WriteEndAttribute();

            // Each call saves only one kind, so document and tool states end up in separate
            // streams, matching the two read methods.
            if (layoutType == LayoutType.DocumentWindow)
            {
                foreach (string key in this._documentWindowsLayouts.Keys)
                {
                    this.WriteLayoutInformation(key, writer, layoutType);
                }
            }
            else
            {
                foreach (string key in this._toolWindowsLayouts.Keys)
                {
                    this.WriteLayoutInformation(key, writer, layoutType);
                }
            }

            writer.WriteEndElement();
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// ReadDocumentWindowsStateInfo
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void ReadDocumentWindowsStateInfo(string infoFileName)
        {
            // A missing file is treated as nothing to restore; the reader is closed after
            // ReadStateInfo returns.
            if (File.Exists(infoFileName))
            {
                StreamReader reader = File.OpenText(infoFileName);
                this.ReadStateInfo(reader, LayoutType.DocumentWindow);
                reader.Close();
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// ReadToolWindowsStateInfo
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void ReadToolWindowsStateInfo(string infoFileName)
        {
            if (File.Exists(infoFileName))
            {
                StreamReader reader = File.OpenText(infoFileName);
                this.ReadStateInfo(reader, LayoutType.ToolWindow);
                reader.Close();
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// ReadStateInfo
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal void ReadStateInfo(TextReader reader, LayoutType layoutType)
        {
            // The whole stream is read into one string before any parsing.
            string ser = reader.ReadToEnd();
            if (ser == string.Empty) //first time, so no state info to be restored yet.
            {
                return;
            }

            // Malformed XML is traced and ignored, leaving every stored layout as it was.
            Xml xml = new Xml();
            try
            {
                xml.LoadXml(ser);
            }
            catch (XmlException e)
            {
                Trace.WriteLine("LAYOUTINFOMANAGER READSTATEINFO Error " + e.Message);
                return;
            }

            //Check the version of the layout file info
            if (xml.GetAttrValue("Version") != null &&
                xml.GetAttrValue("Version").Length > 0)
            {
                // A Version attribute that is not an integer makes Int32.Parse throw
                // FormatException, which is not caught here. Without the attribute the value from
                // an earlier read is kept; the field starts at 0.
                this._fileVersion = Int32.Parse(xml.GetAttrValue("Version"));
            }
            // A file whose version differs from _currVersion, for example 1 against 2, is skipped
            // entirely, so none of its layouts are restored.
            if (_currVersion != this._fileVersion)
            {
                return;
            }

            // Children are fetched by position i while the bound counts only Layout-tagged
            // children. The loop therefore relies on States holding only Layout children, as
            // SaveStateInfo writes it.
            for (int i = 0; i < xml.NumChildrenHavingTag("Layout"); ++i)
            {
                Xml layout = xml.GetChild(i);
                // The id attribute is the full dictionary key written by WriteLayoutInformation,
                // so it is used directly without GetKey; a Layout without an id is skipped.
                string layoutName = layout.GetAttrValue("id");
                if (layoutName == null)
                {
                    continue;
                }

                Dictionary<string, ENGLayoutInfo> layoutLevel3;
                if (layoutType == LayoutType.DocumentWindow)
                {
                    DocumentWindowLayout documentWindowLayout = this.GetOrCreateDocumentWindowLayout(layoutName);
                    layoutLevel3 = documentWindowLayout.Infos;
                    // Starts from the current MDI mode and lets the file override it. mdi equal to
                    // '1' sets MdiState true and any other non-empty value sets it false, the
                    // inverse of IsTabbedMDI as written on save.
                    documentWindowLayout.GeneralData.MdiState = !this._windowManager.IsTabbedMDI;
                    string mdiValue = layout.GetAttrValue(tokenMdi);
                    if (!string.IsNullOrEmpty(mdiValue))
                    {
                        documentWindowLayout.GeneralData.MdiState = (mdiValue == "1");
                    }
                }
                else
                {
                    ToolWindowLayout toolWindowLayout = this.GetOrCreateToolWindowLayout(layoutName);
                    layoutLevel3 = toolWindowLayout.Infos;
                    // The current screen working area is the default. When both width and height
                    // are stored they replace it with a rectangle at origin 0,0: for example, 1920
                    // and 1040 give (0, 0, 1920, 1040). Convert.ToInt32 throws on non-numeric
                    // text.
                    toolWindowLayout.GeneralData.WorkingArea = SystemInformation.WorkingArea;
                    string widthValue = layout.GetAttrValue(tokenWorkingAreaWidth);
                    string heightValue = layout.GetAttrValue(tokenWorkingAreaHeight);
                    if (!string.IsNullOrEmpty(widthValue) && !string.IsNullOrEmpty(heightValue))
                    {
                        Rectangle r = new Rectangle();
                        r.Width = Convert.ToInt32(widthValue);
                        r.Height = Convert.ToInt32(heightValue);
                        toolWindowLayout.GeneralData.WorkingArea = r;
                    }
                }

                // Each Item with an accessPath attribute becomes a new ENGLayoutInfo from
                // GetObject; items lacking the attribute, or for which GetObject returns null, are
                // skipped. A record already in the map for that path is replaced, while records
                // absent from the file are kept, so reading merges into existing state.
                Xml items = layout.GetChildWithTag("Items");
                if (items != null)
                {
                    for (int j = 0; j < items.NumChildrenHavingTag("Item"); ++j)
                    {
                        Xml item = items.GetChild(j);
                        string accessPath = item.GetAttrValue("accessPath");
                        if (accessPath != null)
                        {
                            ENGLayoutInfo info = ENGLayoutInfo.GetObject(item);
                            if (info != null)
                            {
                                if (layoutLevel3.ContainsKey(accessPath))
                                {
                                    layoutLevel3.Remove(accessPath);
                                }
                                // The info reads its own fields from the item and is then stored
                                // under the AccessPath it read, not under the attribute value used
                                // for the removal above.
                                info.ReadLayoutInformation(item);
                                layoutLevel3.Add(info.AccessPath, info);
                            }
                        }
                    }
                }
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// CheckForDocWinChange
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal bool CheckForDocWinChange(string layoutID)
        {
            // Returns true as soon as anything differs: no stored layout, a window that is not a
            // DocumentWindow, a window with no stored record, or a record whose state differs from
            // the current one. It returns false only when every open window matches its record;
            // stored records for windows that are no longer open do not count.
            string layoutKey = this.GetKey(layoutID);
            Dictionary<string, ENGLayoutInfo> documentWindowLayout = this.GetDocumentWindowLayoutInfos(layoutKey);
            if (documentWindowLayout == null)
            {
                return true;
            }

            // This walks Windows, whereas the update and delete methods walk Documents.
            for (int i = 0; i < _documentWindowManager.Windows.Count; ++i)
            {
                DocumentWindow window = _documentWindowManager.Windows.GetAt(i) as DocumentWindow;
                if (window == null)
                {
                    return true;  //something has changed
                }

                string key = DFLUtils.GetWindowKey(window);
                ENGDocumentWindowLayoutInfo regi;
                if (documentWindowLayout.ContainsKey(key))
                {
                    regi = (documentWindowLayout[key] as ENGDocumentWindowLayoutInfo);
                }
                else
                {
                    return true;  //something has changed
                }

                // A new record is filled from the window's creator and compared with the stored
                // one. When no creator is found, the new record holds only its AccessPath.
                ENGDocumentWindowLayoutInfo curr = new ENGDocumentWindowLayoutInfo();
                curr.AccessPath = key;
                ENGDocumentWindowCreator wc = this._windowManager.WindowCollection[key] as ENGDocumentWindowCreator;
                if (wc != null)
                {
                    wc.GetLayoutInfo(ref curr);
                }
                if (!curr.CheckEqual(regi))
                {
                    return true; //something has changed
                }
            }

            return false;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// CheckForToolWinChange
        /// DT 1052782 CheckForToolWinChange didn't return True when getting LayoutInfo failed.
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal bool CheckForToolWinChange(string layoutID, bool loading, ref bool differActiveOnly)
        {
            // Returns true when the stored layout is missing, a tool window has no stored record,
            // the creator yields no record, or a record differs in more than its active state. If
            // the only differences are in active state, the loop finishes, differActiveOnly
            // becomes true and the result is true. False means every window with a creator matched
            // its record.
            bool bResult = false;
            string layoutKey = this.GetKey(layoutID);
            Dictionary<string, ENGLayoutInfo> toolWindowLayout = this.GetToolWindowsLayoutInfos(layoutKey);
            if (toolWindowLayout == null)
            {
                return true;
            }

            // This is cleared only after the missing-layout return, so on that path the caller's
            // value is left as it was.
            differActiveOnly = false;

            for (int i = 0; i < _toolWindowManager.ToolWindows.Count; ++i)
            {
                ToolWindow window = _toolWindowManager.ToolWindows.GetAt(i);
                string key = DFLUtils.GetWindowKey(window);
                ENGToolWindowLayoutInfo stored;
                if (toolWindowLayout.ContainsKey(key))
                {
                    stored = (toolWindowLayout[key] as ENGToolWindowLayoutInfo);
                }
                else
                {
                    return true;  //something has changed
                }

                // The record is built from the stored one and then refreshed by the creator below.
                ENGToolWindowLayoutInfo curr = new ENGToolWindowLayoutInfo(stored); //copy

                curr.AccessPath = key;
                // Windows without an ENGToolWindowCreator in the collection are not compared at
                // all.
                ENGToolWindowCreator wc = this._windowManager.WindowCollection[key] as ENGToolWindowCreator;
                if (wc != null)
                {
                    wc.GetLayoutInfo(ref curr);
                    if (curr != null)
                    {
                        // While loading, a window that is neither active nor floating counts as a
                        // change when its creator reports that setting visibility would not come
                        // out correctly.
                        if (loading && !curr.Active && !curr.IsFloating && !wc.CheckSetVisibleWillBeCorrect())
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }

                    bool diActiveOnly = false;
                    // CheckEqual reports through diActiveOnly whether the only difference is the
                    // active state. Such a difference is remembered and the loop goes on; any
                    // other difference returns at once.
                    if (!curr.CheckEqual(stored, ref diActiveOnly))
                    {
                        bResult = true;
                        //something has changed
                        if (diActiveOnly)
                        {
                            //check active state only
                            differActiveOnly = true;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            return bResult;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        ///  returns null if not exist;
        /// </summary>
        /// -----------------------------------------------------------------------------
        internal GeneralDocumentWindowLayoutData GetGeneralDocumentWindowInfo(string layoutId)
        {
            // This only looks up and never creates a layout, unlike the GetOrCreate helpers.
            string layoutKey = this.GetKey(layoutId);
            DocumentWindowLayout layout;
            if (this._documentWindowsLayouts.TryGetValue(layoutKey, out layout))
            {
                return layout.GeneralData;
            }

            return null;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// WriteLayoutInformation
        /// </summary>
        /// -----------------------------------------------------------------------------
        private void WriteLayoutInformation(string key, XmlTextWriter writer, LayoutType layoutType)
        {
            // The key is written as the id attribute so that ReadStateInfo can use it unchanged as
            // the dictionary key. Both the MDI flag and the working area are taken from the
            // current window manager and screen, not from the stored GeneralData.
            writer.WriteStartElement("Layout");
            writer.WriteStartAttribute("", "id", "");
            writer.WriteString(key);
            if (layoutType == LayoutType.DocumentWindow)
            {
                writer.WriteStartAttribute("", tokenMdi, "");
                // '0' means tabbed MDI and '1' means not tabbed; ReadStateInfo maps '1' back to
                // MdiState true.
                writer.WriteString(this._windowManager.IsTabbedMDI ? "0" : "1");
            }
            else if (layoutType == LayoutType.ToolWindow)
            {
                // Starting a new attribute while one is open makes XmlTextWriter close the open
                // one, so the single WriteEndAttribute below closes whichever attribute came last.
                writer.WriteStartAttribute("", tokenWorkingAreaWidth, "");
                writer.WriteString(SystemInformation.WorkingArea.Width.ToString());
                writer.WriteStartAttribute("", tokenWorkingAreaHeight, "");
                writer.WriteString(SystemInformation.WorkingArea.Height.ToString());
            }
            writer.WriteEndAttribute();

            writer.WriteStartElement("Items");
            // The key is already a full dictionary key, so the map is fetched directly rather than
            // through GetKey.
            Dictionary<string, ENGLayoutInfo> layoutInfos = layoutType == LayoutType.DocumentWindow ? this.GetDocumentWindowLayoutInfos(key) : this.GetToolWindowsLayoutInfos(key);
            foreach (KeyValuePair<string, ENGLayoutInfo> kvp in layoutInfos)
            {
                writer.WriteStartElement("Item");

                ENGLayoutInfo item = kvp.Value;
                // A null record still produces an empty Item element, which ReadStateInfo skips
                // because it has no accessPath.
                if (item != null)
                {
                    item.WriteLayoutInformation(writer);
                }

                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// GetToolWindowLayout
        /// </summary>
        /// -----------------------------------------------------------------------------
        private ToolWindowLayout GetToolWindowLayout(string key)
        {
            ToolWindowLayout toolWindowLayout;
            if (this._toolWindowsLayouts.TryGetValue(key, out toolWindowLayout))
            {
                return toolWindowLayout;
            }
            else
            {
                return null;
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// GetToolWindowsLayoutInfos
        /// </summary>
        /// -----------------------------------------------------------------------------
        private Dictionary<string, ENGLayoutInfo> GetToolWindowsLayoutInfos(string key)
        {
            // Returns null rather than creating a layout, so callers can tell a layout that was
            // never stored from an empty one.
            ToolWindowLayout toolWindowLayout = this.GetToolWindowLayout(key);
            if (toolWindowLayout != null)
            {
                return toolWindowLayout.Infos;
            }
            else
            {
                return null;
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// GetDocumentWindowLayout
        /// </summary>
        /// -----------------------------------------------------------------------------
        private DocumentWindowLayout GetDocumentWindowLayout(string key)
        {
            DocumentWindowLayout docWindowLayout;
            if (this._documentWindowsLayouts.TryGetValue(key, out docWindowLayout))
            {
                return docWindowLayout;
            }
            else
            {
                return null;
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// GetDocumentWindowLayoutInfos
        /// </summary>
        /// -----------------------------------------------------------------------------
        private Dictionary<string, ENGLayoutInfo> GetDocumentWindowLayoutInfos(string key)
        {
            DocumentWindowLayout docWindowLayout = this.GetDocumentWindowLayout(key);
            if (docWindowLayout != null)
            {
                return docWindowLayout.Infos;
            }
            else
            {
                return null;
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// GetOrCreateDocumentWindowLayout
        /// </summary>
        /// -----------------------------------------------------------------------------
        private DocumentWindowLayout GetOrCreateDocumentWindowLayout(string key)
        {
            // Adds a new empty layout on a miss, so the result is never null. Calling this for an
            // unknown key leaves an entry behind even if nothing is stored in it, and
            // SaveStateInfo will then write it.
            DocumentWindowLayout docWindowLayout = this.GetDocumentWindowLayout(key);
            if (docWindowLayout == null)
            {
                docWindowLayout = new DocumentWindowLayout();
                this._documentWindowsLayouts.Add(key, docWindowLayout);
            }
            return docWindowLayout;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// GetOrCreateDocumentWindowLayoutInfos
        /// </summary>
        /// -----------------------------------------------------------------------------
        private Dictionary<string, ENGLayoutInfo> GetOrCreateDocumentWindowLayoutInfos(string key)
        {
            DocumentWindowLayout docWindowLayout = this.GetOrCreateDocumentWindowLayout(key);
            return docWindowLayout.Infos;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// GetOrCreateToolWindowLayout
        /// </summary>
        /// -----------------------------------------------------------------------------
        private ToolWindowLayout GetOrCreateToolWindowLayout(string key)
        {
            // Same create-on-miss rule as GetOrCreateDocumentWindowLayout, for the tool-window
            // dictionary.
            ToolWindowLayout toolWindowLayout = this.GetToolWindowLayout(key);
            if (toolWindowLayout == null)
            {
                toolWindowLayout = new ToolWindowLayout();
                this._toolWindowsLayouts.Add(key, toolWindowLayout);
            }
            return toolWindowLayout;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// GetOrCreateToolWindowLayoutInfos
        /// </summary>
        /// -----------------------------------------------------------------------------
        private Dictionary<string, ENGLayoutInfo> GetOrCreateToolWindowLayoutInfos(string key)
        {
            ToolWindowLayout toolWindowLayout = this.GetOrCreateToolWindowLayout(key);
            return toolWindowLayout.Infos;
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// UpdateToolWinLayoutInfos
        /// </summary>
        /// -----------------------------------------------------------------------------
        private void UpdateToolWinLayoutInfos(IDictionary<string, ENGLayoutInfo> layout)
        {
            // For each open tool window: windows without a desktop-object pool GUID are skipped,
            // the stored record is reused or a new one is made, key and active state are set, and
            // the creator fills in the rest. New records are added at the end even when no creator
            // was found, in which case they hold only the key and active state.
            for (int i = 0; i < this._toolWindowManager.ToolWindows.Count; ++i)
            {
                bool isNew = false;
                ENGToolWindowLayoutInfo info;

                ToolWindow window = this._toolWindowManager.ToolWindows.GetAt(i);
                if (!DFLUtils.IsDesktopObjectPoolGuidProvided(window))
                {
                    continue;
                }

                string key = DFLUtils.GetWindowKey(window);

                if (layout.ContainsKey(key))
                {
                    info = (layout[key] as ENGToolWindowLayoutInfo);
                }
                else
                {
                    info = new ENGToolWindowLayoutInfo();
                    isNew = true;
                }

                info.AccessPath = key;
                // Active comes from the window itself, before the creator's GetLayoutInfo may fill
                // the record further.
                info.Active = window.Active;

                ENGToolWindowCreator wc = this._windowManager.WindowCollection[key] as ENGToolWindowCreator;
                if (wc != null)
                {
                    //pds 1242
                    Window wind = wc.Window;
                    if (wind != null)
                    {
                        IDesktopObjectInternal intWnd = wind;
                        // A creator whose Window has no provided name gets no record: a new one is
                        // dropped, and an existing one is removed from the map.
                        if (intWnd.NameProvided == false)
                        {
                            if (isNew) //never bound to path before, so leave info empty
                            {
                                continue;
                            }
                            else
                            {
                                //reused window - needs to be cleared.
                                layout.Remove(info.AccessPath);
                                continue;
                            }
                        }
                    }
                    wc.GetLayoutInfo(ref info);
                }

                if (isNew)
                {
                    layout.Add(info.AccessPath, info);
                }
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// UpdateDocWinLayoutInfos
        /// </summary>
        /// -----------------------------------------------------------------------------
        private void UpdateDocWinLayoutInfos(IDictionary<string, ENGLayoutInfo> layout)
        {
            // Follows the same steps as the tool-window overload, except that active state is not
            // set here and a stored record of another type, for which the 'as' cast gives null, is
            // left alone.
            for (int i = 0; i < this._documentWindowManager.Documents.Count; ++i)
            {
                bool isNew = false;
                ENGDocumentWindowLayoutInfo info;

                DocumentWindow window = this._documentWindowManager.Documents.GetAt(i);
                string key = DFLUtils.GetWindowKey(window);

                if (!DFLUtils.IsDesktopObjectPoolGuidProvided(window))
                {
                    continue;
                }

                if (layout.ContainsKey(key))
                {
                    info = (layout[key] as ENGDocumentWindowLayoutInfo);
                }
                else
                {
                    info = new ENGDocumentWindowLayoutInfo();
                    isNew = true;
                }

                if (info != null)
                {
                    info.AccessPath = key;

                    ENGDocumentWindowCreator wc = this._windowManager.WindowCollection[key] as ENGDocumentWindowCreator;
                    if (wc != null)
                    {
                        //pds 1242
                        Window wind = wc.Window;
                        if (wind != null)
                        {
                            IDesktopObjectInternal intWnd = wind;
                            if (intWnd.NameProvided == false)
                            {
                                if (isNew) //never bound to path before, so leave info empty
                                {
                                    continue;
                                }
                                else
                                {
                                    //reused window - needs to be cleared.
                                    layout.Remove(info.AccessPath);
                                    continue;
                                }
                            }
                        }
                        wc.GetLayoutInfo(ref info);
                    }

                    if (isNew)
                    {
                        layout.Add(info.AccessPath, info);
                    }
                }
            }
        }

        /// -----------------------------------------------------------------------------
        /// <summary>
        /// RemoveUnboundDocWinLayoutInfos
        /// </summary>
        /// -----------------------------------------------------------------------------
        private static void RemoveUnboundDocWinLayoutInfos(IDictionary<string, ENGLayoutInfo> layout)
        {
            // Flagged entries are collected first and removed afterwards, since removing during
            // enumeration throws InvalidOperationException. Removal uses each record's AccessPath,
            // which matches the dictionary key for records stored by the update and read paths.
            if (layout == null)
            {
                return;
            }

            List<string> unboundKeys = new List<string>();
            foreach (KeyValuePair<string, ENGLayoutInfo> kvp in layout)
            {
                if (kvp.Value.UnBound)
                {
                    unboundKeys.Add(kvp.Value.AccessPath);
                }
            }

            for (int i = 0; i < unboundKeys.Count; ++i)
            {
                layout.Remove(unboundKeys[i]);
            }
        }

        /// <summary>
        /// Returns the key for the current guistate files. If layoutId is null or empty
        /// - current layout is used.
        /// </summary>
        /// <param name="layoutID">Current layout if null or empty.</param>
        /// <returns>The current key.</returns>
        private string GetKey(string layoutID)
        {
            // Builds the key as the current perspective ID followed by the layout's name; for
            // example, perspective 'P1' and a layout named 'Main' give 'P1Main'. The perspective
            // is always the current one, so the same layout ID gives a different key in another
            // perspective. Callers other than RegisterLayoutInfo pass the result straight to
            // Dictionary lookups, which throw ArgumentNullException on a null key, so they need a
            // layout ID to be available.
            if (string.IsNullOrEmpty(layoutID))
            {
                layoutID = this._desktopLayoutManager.LayoutID;
            }

            if (string.IsNullOrEmpty(layoutID))
            {
                return null;
            }

            string layout = this._desktopLayoutManager.GetCurrentPerspectiveID();
            layout += this._desktopLayoutManager.GetNameFromLayoutID(layoutID);

            return layout;
        }

        /// <summary>
        /// Selects which dictionary, and which layout-wide attributes, the read and write paths
        /// use.
        /// </summary>
        internal enum LayoutType
        {
            DocumentWindow,
            ToolWindow
        }
    }

    #endregion
}
