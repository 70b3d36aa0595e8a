/*
 * Builds a tree of FunctionMenuBuilderItem entries for a DTM's function menu by merging an
 * optional XML menu template with the function items of a FunctionInfo. Each BuildMenu resets the
 * root and parses the template into placeholder menu items and a list of standard-function names.
 * It then regroups the function items so that those named in the template come first, and inserts
 * them, reusing any unused item whose application id matches. Finally, template captions and
 * tooltips are copied onto matching items, and parents whose children are all disabled are
 * disabled; the template, root, insertion point and separator flag live in fields shared by these
 * steps, so LoadMenuTemplate must be called before BuildMenu for a template to apply.
 */
namespace MelmeNix.Application.Actions.Misc
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Xml;
    using Fdt;
    using ApplicationId = Fdt.ApplicationId;
    using Fdt.Dtm.Functions;
    using CommonServiceLocator;
    using MelmeNix.Application.Model;
    using MelmeNix.Application.Services;
    using MelmeNix.Runtime;
    using MelmeNix.Runtime.Xml;
    using Resources;

    /// <summary>
    /// This class holds informations about the Function Menu.
    /// It creates the menu structure from the DTM's function.
    /// The DTM's function are based on dot-separated path.
    /// The root is the path ("")
    /// </summary>
    [Export(typeof(IDTMFunctionMenuBuilder))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DTMFunctionMenuBuilder : IDTMFunctionMenuBuilder
    {
        /// <summary>
        /// Xml-Function-Document of active Project
        /// </summary>
        private IDtmFunctionXml _xmlFunctionDocument;

        /// <summary>
        /// Raw template XML stored by LoadMenuTemplate; it is parsed again on every BuildMenu, and
        /// null or empty means the menu is built from the function items alone.
        /// </summary>
        private string _xmlTemplate;
        /// <summary>
        /// Where new items aimed at the root are placed instead; starts as the root and is moved to
        /// the submenu holding the template's DTMFunctions marker.
        /// </summary>
        private FunctionMenuBuilderItem _dtmFunctionsItem;
        /// <summary>
        /// Root of the menu being built; replaced by a new item at the start of each GenerateMenu
        /// and returned by BuildMenu.
        /// </summary>
        private FunctionMenuBuilderItem _menu;
        /// <summary>
        /// Backing flag of HasSeparator; true means the next newly created item starts a new group.
        /// </summary>
        private bool _firstOfGroup;
        /// <summary>
        /// FunctionMenuBuilderItem entries read from the template's StandardFunctionNames section,
        /// in document order; they are never added to the menu but give ArrangeFunctionItems its
        /// order and ReplaceTemplates its captions and tooltips.
        /// </summary>
        private IList _standardFunctionTemplateItems;

        /// <summary>
        /// Source of the function items inserted by GenerateMenu; set by each BuildMenu overload.
        /// </summary>
        protected FunctionInfo FunctionInfo { get; set; }

        /// <summary>
        /// Supplied by MEF composition; SetStatus uses it to open the active project node's DTM to
        /// read a function's checked state.
        /// </summary>
        [Import]
        protected IDtmProxyService DtmProxyService { get; set; }

        /// <summary>
        /// One-shot flag: reading it returns the pending value and clears it, so a Separator in the
        /// template marks only the next item created by MakeOrUseItem as first of its group. Reused
        /// items do not read it, so the flag stays pending until a new item is made.
        /// </summary>
        private bool HasSeparator
        {
            get
            {
                if (this._firstOfGroup)
                {
                    this._firstOfGroup = false;
                    return true;
                }
                return false;
            }

            set
            {
                this._firstOfGroup = value;
            }
        }

        /// <summary>
        /// Only stores the text; malformed XML surfaces later as an XmlException from LoadXml
        /// inside BuildMenu, wrapped in its error exception.
        /// </summary>
        public void LoadMenuTemplate(string xmlMenuTemplate)
        {
            this._xmlTemplate = xmlMenuTemplate;
        }

        /// <summary>
        /// Builds the menu.
        /// </summary>
        /// <param name="functionInfo">
        /// The function info.
        /// </param>
        /// <param name="document">
        /// The document.
        /// </param>
        /// <returns>
        /// The build menu.
        /// </returns>
        /// <exception cref="Exception">
        /// </exception>
        public FunctionMenuBuilderItem BuildMenu(FunctionInfo functionInfo, IDtmFunctionXml document)
        {
            try
            {
                // Both fields must be set before GenerateMenu, which reads them throughout the
                // build.
                this.FunctionInfo = functionInfo;
                this._xmlFunctionDocument = document;
                GenerateMenu();
                return this._menu;
            }
            catch (Exception e)
            {
                // Any failure during the build, including template parsing and DTM access, is
                // rethrown as a plain Exception with a localized message and the original as inner
                // exception.
                string message = TokenBundle.ResourceManager.GetString("DTMFunctionMenuBuilder_Text_Error");
                throw new Exception(message, e);
            }
        }

        public FunctionMenuBuilderItem BuildMenu(FunctionInfo functionInfo)
        {
            try
            {
                // _xmlFunctionDocument is left as set by any earlier call of the other overload,
                // so SetStatus still consults that document when one was given before.
                this.FunctionInfo = functionInfo;
                GenerateMenu();
                return this._menu;
            }
            catch (Exception e)
            {
                string message = TokenBundle.ResourceManager.GetString("DTMFunctionMenuBuilder_Text_Error");
                throw new Exception(message, e);
            }
        }

        /// <summary>
        /// Finds the standard function.
        /// </summary>
        /// <param name="appId">
        /// The app id.
        /// </param>
        /// <param name="parent">
        /// The parent.
        /// </param>
        /// <returns>
        /// The find standard function.
        /// </returns>
        private static FunctionMenuBuilderItem FindStandardFunction(string appId, FunctionMenuBuilderItem parent)
        {
            // An empty id never matches, so items without an application id are always created
            // anew by MakeOrUseItem.
            if (appId != string.Empty)
            {
                // Depth-first pre-order search: each child is tested before its own subtree, and
                // the first unused match anywhere below parent wins.
                foreach (var item in parent.Children)
                {
                    // Items marked IsUsed are skipped, so an item already claimed by a function is
                    // not matched again.
                    if (appId == item.ApplicationId && !item.IsUsed)
                    {
                        return item;
                    }

                    FunctionMenuBuilderItem result = FindStandardFunction(appId, item);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Diables unnecessary menus.
        /// Menu is unnecessary when the all of the submenus are disabled.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        private static void DisableUnnecessaryMenus(FunctionMenuBuilderItem item)
        {
            IList<FunctionMenuBuilderItem> children = item.Children;
            // Children are visited first so their state is settled before this item's is decided;
            // the loop ends at the first enabled child, and that leaves this item unchanged.
            foreach (var child in children)
            {
                DisableUnnecessaryMenus(child);

                if (child.Enabled)
                {
                    return;
                }
            }

            // Leaves keep their own state; only an item with children, none of which were found
            // enabled, is disabled. Example: children A and B both disabled make the item
            // disabled, while A disabled and B enabled leave it as it was.
            if (children.Count > 0)
            {
                item.Enabled = false;
            }
        }

        /// <summary>
        /// Sets the status.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <param name="status">
        /// The status.
        /// </param>
        private static void SetStatus(FunctionMenuBuilderItem item, DTMFunctionStatus status)
        {
            // A null status leaves the item with the values it was created with.
            if (status == null)
            {
                return;
            }

            item.Checked = status.IsChecked;
            item.Enabled = status.IsEnabled;

            // Parent disable when no children is enabled 
            FunctionMenuBuilderItem parent = item.Parent;
            // Only the direct parent is recomputed, from all its current children, so the result
            // reflects siblings inserted so far; it also turns a parent back on when this child is
            // enabled.
            if (parent != null)
            {
                bool enable = parent.Children.Any(child => child.Enabled);
                parent.Enabled = enable;
            }

            item.Visible = !status.IsHidden;
        }

        /// <summary>
        /// Sets the status.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <param name="status">
        /// The status.
        /// </param>
        private void SetStatus(FunctionMenuBuilderItem item, FunctionItem status)
        {
            // Checked state is looked up only when a function XML document was given to BuildMenu.
            if (this._xmlFunctionDocument != null)
            {
                int functionId;
                // A FunctionId that is not a number, such as a document path, parses to 0.
                int.TryParse(item.FunctionId, out functionId);

                // The checked state is first read from the active project node's DTM when its
                // proxy implements IFDT12xDTMProxy; the using block disposes the proxy right
                // after.
                IProjectService projectService = ServiceLocator.Current.GetInstance<IProjectService>();
                if (projectService != null)
                {
                    IProjectNode projectNode = projectService.ActiveNode;
                    IDTMListItem item2 = projectNode.ListItem;
                    using (IDTMProxy dtmProxy = this.DtmProxyService.OpenDtm(projectNode))
                    {
                        if (dtmProxy is IFDT12xDTMProxy)
                        {
                            item.Checked = (dtmProxy as IFDT12xDTMProxy).GetFunctionStatusChecked(functionId);
                        }
                    }
                }

                // A matching element in the function document overrides the value read from the
                // DTM proxy, since it is applied afterwards.
                DTMFunctionElement xmlFunction = GetDtmFunctionElement(functionId, this._xmlFunctionDocument.RootElements);
                if (xmlFunction != null)
                {
                    item.Checked = xmlFunction.Status.IsChecked;
                }
            }

            // Enabled and Visible come from the FunctionItem itself whether or not a document was
            // given.
            item.Enabled = status.Enabled;

            // Parent disable when no children is enabled 
            FunctionMenuBuilderItem parent = item.Parent;
            if (parent != null)
            {
                bool enable = parent.Children.Any(child => child.Enabled);
                parent.Enabled = enable;
            }

            item.Visible = !status.Hidden;
        }

        /// <summary>
        /// Depth-first search through DTMStandardFunctions and DTMFunctions containers for the
        /// first DTMFunctionElement whose FunctionID equals functionId; returns null when none
        /// matches.
        /// </summary>
        private static DTMFunctionElement GetDtmFunctionElement(int functionId, IEnumerable<DTMFunctionBaseElement> dtmFunctionBaseElements)
        {
            foreach (DTMFunctionBaseElement item in dtmFunctionBaseElements)
            {
                if (item is DTMStandardFunctions)
                {
                    DTMStandardFunctions ppt = item as DTMStandardFunctions;
                    DTMFunctionElement dtmFunctionElement = GetDtmFunctionElement(functionId, ppt.Children);
                    if (dtmFunctionElement == null)
                    {
                        // A container without a match does not end the search; the loop goes on
                        // with the next sibling.
                        continue;
                    }

                    return dtmFunctionElement;
                }
                else if (item is DTMFunctions)
                {
                    DTMFunctions pptFolder = item as DTMFunctions;
                    DTMFunctionElement dtmFunctionElement = GetDtmFunctionElement(functionId, pptFolder.Children);
                    if (dtmFunctionElement == null)
                    {
                        continue;
                    }

                    return dtmFunctionElement;
                }
                else if (item is DTMFunctionElement)
                {
                    DTMFunctionElement ppt = item as DTMFunctionElement;
                    if (functionId == ppt.FunctionID)
                    {
                        return ppt;
                    }
                }
            }

            return null;
        }

        private void GenerateMenu()
        {
            // Each build starts from a fresh root, so items from an earlier call are not carried
            // over; the insertion point and the separator flag are reset with it.
            this._menu = new FunctionMenuBuilderItem(null);
            this._dtmFunctionsItem = this._menu;
            HasSeparator = false;

            // The template must be processed first: it fills _standardFunctionTemplateItems used
            // by ArrangeFunctionItems and ReplaceTemplates, may move _dtmFunctionsItem, and
            // creates the items that function entries later reuse.
            GenerateTemplateMenu();

            if (this.FunctionInfo != null && this.FunctionInfo.FunctionItems != null && this.FunctionInfo.FunctionItems.Capacity > 0)
            {
                // ArrangeFunctionItems removes entries from the list it is given, so it works on
                // the result of Clone rather than on FunctionInfo.FunctionItems.
                FdtList<FunctionItem> dtmFunctionItems = this.FunctionInfo.FunctionItems.Clone();
                FdtList<FunctionItem> resultFunctionItems = ArrangeFunctionItems(dtmFunctionItems);
                this.InsertFunctionItems(this._menu, resultFunctionItems);
            }

            // Runs after all insertions so template captions win over captions set from function
            // items.
            ReplaceTemplates(this._menu);

            // Disables unnecessary menus.
            DisableUnnecessaryMenus(this._menu);
        }

        /// <summary>
        /// Moves every executable function whose application id is listed in the template to the
        /// front, in template order, and appends the remaining items after them. Example: with
        /// template ids A and B and items [B1, Group{A1, A2}, X], A collects A1 and A2 and empties
        /// the group, which is then dropped, and B collects B1; the result is [FunctionGroup(A){A1,
        /// A2}, B1, X].
        /// </summary>
        private FdtList<FunctionItem> ArrangeFunctionItems(FdtList<FunctionItem> functionItems)
        {
            FdtList<FunctionItem> topFunctionItems = new FdtList<FunctionItem>();
            foreach (var item in this._standardFunctionTemplateItems)
            {
                FdtList<FunctionItem> templateFunctionItems = new FdtList<FunctionItem>();
                // Collects matching items from any depth and removes them from functionItems, so
                // later template ids and the final AddRange see only what is left.
                GetAllFunctionItemsWithApplicationId(templateFunctionItems, functionItems, (item as FunctionMenuBuilderItem).ApplicationId);

                // Several matches are wrapped in a new FunctionGroup carrying the id, so
                // InsertFunctions can place them under one item; a single match is added as is and
                // no match adds nothing.
                if (templateFunctionItems.Count() > 1)
                {
                    ApplicationId appId;
                    // Parsing ignores case; the id string here was produced by Enum.Parse in
                    // GenerateTemplateMenu.
                    var result = Enum.TryParse((item as FunctionMenuBuilderItem).ApplicationId, true, out appId);
                    if (!result)
                    {
                        continue;
                    }

                    FunctionGroup wrapperFunction = new FunctionGroup() { ApplicationId = appId };
                    wrapperFunction.FunctionItems = new FdtList<FunctionItem>();
                    wrapperFunction.FunctionItems.AddRange(templateFunctionItems);
                    topFunctionItems.Add(wrapperFunction);
                }
                else if (templateFunctionItems.Count() == 1)
                {
                    topFunctionItems.Add(templateFunctionItems.First());
                }
            }

            // Whatever no template id claimed keeps its original relative order after the
            // template-ordered entries.
            topFunctionItems.AddRange(functionItems);
            return topFunctionItems;
        }

        /// <summary>
        /// Only ExecutableFunction items with a set ApplicationId are compared, by enum name
        /// against applicationId; FunctionGroup items are searched recursively.
        /// </summary>
        private void GetAllFunctionItemsWithApplicationId(FdtList<FunctionItem> resultFunctionItems, FdtList<FunctionItem> functionItems, string applicationId)
        {
            List<FunctionItem> removeTemporaryList = new List<FunctionItem>();
            foreach (var functionItem in functionItems)
            {
                if (functionItem is ExecutableFunction)
                {
                    if ((functionItem as ExecutableFunction).ApplicationId.HasValue)
                    {
                        if ((functionItem as ExecutableFunction).ApplicationId.ToString() == applicationId)
                        {
                            resultFunctionItems.Add(functionItem);
                            removeTemporaryList.Add(functionItem);
                        }
                    }
                }

                if (functionItem is FunctionGroup)
                {
                    GetAllFunctionItemsWithApplicationId(resultFunctionItems, (functionItem as FunctionGroup).FunctionItems, applicationId);
                    // A group emptied by the recursive search is removed too, so no empty submenu
                    // is left for it.
                    if ((functionItem as FunctionGroup).FunctionItems.Count == 0)
                    {
                        removeTemporaryList.Add(functionItem);
                    }
                }
            }

            // Removal happens after the enumeration so functionItems is not changed while the
            // foreach walks it.
            foreach (FunctionItem item in removeTemporaryList)
            {
                functionItems.Remove(item);
            }
        }

        /// <summary>
        /// Generates a template menu.
        /// </summary>
        private void GenerateTemplateMenu()
        {
            // Reset first so a missing or empty template leaves an empty list for
            // ArrangeFunctionItems and ReplaceTemplates instead of the previous build's entries.
            this._standardFunctionTemplateItems = new ArrayList();

            if (string.IsNullOrEmpty(this._xmlTemplate))
            {
                return;
            }

            XmlDocument document = new XmlDocument();
            // The document element must be named Main for SelectSingleNode to find it; otherwise
            // the rest of the template is ignored.
            document.LoadXml(this._xmlTemplate);

            XmlNode mainNode = document.SelectSingleNode(TemplateTokens.Main);
            if (mainNode == null)
            {
                return;
            }

            XmlNode standardFunctionNamesNode = mainNode.SelectSingleNode(TemplateTokens.StandardFunctionNames);
            if (standardFunctionNamesNode == null)
            {
                return;
            }

            // Each Data element under StandardFunctionNames defines one template standard function
            // with appID, caption and tooltip attributes.
            XmlNodeList dataNodeList = standardFunctionNamesNode.SelectNodes(TemplateTokens.Data);
            if (dataNodeList != null)
            {
                foreach (XmlNode node in dataNodeList)
                {
                    XmlElement xmlElement = node as XmlElement;
                    if (xmlElement != null)
                    {
                        XmlAttribute attributeNode = xmlElement.GetAttributeNode(TemplateTokens.ApplicationId);
                        string appId = attributeNode != null ? attributeNode.Value : string.Empty;
                        if (!string.IsNullOrEmpty(appId))
                        {
                            try
                            {
                                // The first three characters of appID are skipped and the rest
                                // must be an ApplicationId name; a value that does not parse, or
                                // is shorter than three characters, throws an ArgumentException or
                                // ArgumentOutOfRangeException, which the catch below turns into
                                // skipping that Data element.
                                string applicationId = Enum.Parse(typeof(ApplicationId), appId.Substring(3)).ToString();
                                if (string.IsNullOrEmpty(applicationId))
                                {
                                    continue;
                                }

                                FunctionMenuBuilderItem menuItem = new FunctionMenuBuilderItem(applicationId);

                                attributeNode = xmlElement.GetAttributeNode(TemplateTokens.Caption);
                                menuItem.Caption = attributeNode != null ? attributeNode.Value : string.Empty;

                                attributeNode = xmlElement.GetAttributeNode(TemplateTokens.Tooltip);
                                menuItem.Tooltip = attributeNode != null ? attributeNode.Value : string.Empty;

                                this._standardFunctionTemplateItems.Add(menuItem);
                            }
                            catch (ArgumentException)
                            {
                            }
                        }
                    }
                }
            }

            // A template without MenuTemplate still supplies standard-function names but adds no
            // menu structure.
            XmlNode menuTemplateNode = mainNode.SelectSingleNode(TemplateTokens.MenuTemplate);
            if (menuTemplateNode == null)
            {
                return;
            }

            // Only element children are inserted; text and comments between them are skipped.
            foreach (XmlNode node in menuTemplateNode.ChildNodes)
            {
                XmlElement xmlElement = node as XmlElement;
                if (xmlElement != null)
                {
                    // Inserted at the root; InsertTemplateElement recurses for SubMenu contents.
                    this.InsertTemplateElement(xmlElement, this._menu);
                }
            }
        }

        /// <summary>
        /// Inserts the template element.
        /// </summary>
        /// <param name="xmlElement">
        /// The xml element.
        /// </param>
        /// <param name="item">
        /// The item.
        /// </param>
        private void InsertTemplateElement(XmlElement xmlElement, FunctionMenuBuilderItem item)
        {
            // Unknown element names are ignored. Unlike GenerateTemplateMenu, parse failures of
            // appID here are not caught and end BuildMenu with its wrapped exception.
            switch (xmlElement.Name)
            {
                case TemplateTokens.StandardMenu:
                    {
                        FunctionMenuBuilderItem child;
                        // StandardMenu needs a parsable appID; the item it creates uses the id
                        // name as caption and tooltip until ReplaceTemplates copies the template's
                        // own text.
                        XmlAttribute attributeNode = xmlElement.GetAttributeNode(TemplateTokens.ApplicationId);
                        string appId = attributeNode != null ? attributeNode.Value : string.Empty;
                        if (string.IsNullOrEmpty(appId))
                        {
                            break;
                        }

                        string applicationId = Enum.Parse(typeof(ApplicationId), appId.Substring(3)).ToString();
                        if (string.IsNullOrEmpty(applicationId))
                        {
                            break;
                        }

                        attributeNode = xmlElement.GetAttributeNode(TemplateTokens.IconKey);
                        string captionIconKey = attributeNode != null ? attributeNode.Value : string.Empty;

                        // Created with no function id (-1); a later function with the same id
                        // reuses this item because it is not yet marked used.
                        child = this.MakeOrUseItem(item, applicationId, -1, applicationId, applicationId, captionIconKey);
                        break;
                    }

                case TemplateTokens.Separator:
                    {
                        // Only sets the one-shot flag; the separator becomes IsFirstOfGroup on the
                        // next item actually created.
                        this.HasSeparator = true;
                        break;
                    }

                case TemplateTokens.SubMenu:
                    {
                        // ApplicationId
                        XmlAttribute result = xmlElement.GetAttributeNode(TemplateTokens.ApplicationId);
                        string appId = result != null ? result.Value : string.Empty;
                        string applicationId = string.Empty;
                        if (!string.IsNullOrEmpty(appId))
                        {
                            // Same three-character prefix rule as StandardMenu, but an absent
                            // appID is allowed here.
                            applicationId = Enum.Parse(typeof(ApplicationId), appId.Substring(3)).ToString();
                        }

                        // Caption
                        result = xmlElement.GetAttributeNode(TemplateTokens.Caption);
                        string caption = result != null ? result.Value : string.Empty;

                        // Tooltip
                        result = xmlElement.GetAttributeNode(TemplateTokens.Tooltip);
                        string tooltip = result != null ? result.Value : string.Empty;

                        // Key-Name
                        result = xmlElement.GetAttributeNode(TemplateTokens.KeyName);
                        string keyName = result != null ? result.Value : string.Empty;

                        // IconKey
                        result = xmlElement.GetAttributeNode(TemplateTokens.IconKey);
                        string captionIconKey = result != null ? result.Value : string.Empty;

                        // Without appID the keyName serves as the item's id; with neither, the id
                        // is empty and FindStandardFunction never matches it, so a new item is
                        // always made.
                        applicationId = string.IsNullOrEmpty(applicationId) ? keyName : applicationId;

                        // SubMenu may reuse an existing unused item with the same id, in which
                        // case its children are added under that item.
                        FunctionMenuBuilderItem child = this.MakeOrUseItem(item, applicationId, -1, caption, tooltip, captionIconKey);
                        foreach (XmlNode childNode in xmlElement.ChildNodes)
                        {
                            XmlElement childElement = childNode as XmlElement;
                            // Skips a child that is not an element, such as a comment or text,
                            // and goes on with the later siblings in this submenu.
                            if (childElement == null)
                            {
                                continue;
                            }

                            // Recursing with child as parent builds nested submenus to any depth.
                            InsertTemplateElement(childElement, child);
                        }

                        break;
                    }

                case TemplateTokens.DTMFunctions:
                    {
                        // Marks where top-level DTM function items go. It is moved only while it
                        // still points at the root, so after the first marker inside a submenu
                        // later markers are ignored; a marker directly under MenuTemplate leaves
                        // it at the root.
                        if (this._dtmFunctionsItem == this._menu)
                        {
                            this._dtmFunctionsItem = item;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// The make or use item.
        /// </summary>
        /// <param name="currentBranch">
        /// The current branch.
        /// </param>
        /// <param name="appId">
        /// The app id.
        /// </param>
        /// <param name="functionId">
        /// The function id.
        /// </param>
        /// <param name="caption">
        /// The caption.
        /// </param>
        /// <param name="tooltip">
        /// The tooltip.
        /// </param>
        /// <param name="captionIconKey">
        /// The caption icon key.
        /// </param>
        /// <returns>
        /// The make or use item.
        /// </returns>
        private FunctionMenuBuilderItem MakeOrUseItem(FunctionMenuBuilderItem currentBranch, string appId, int functionId, string caption, string tooltip, string captionIconKey = "")
        {
            // The search covers the whole menu, not just currentBranch, so a matching unused item
            // is reused where it stands; caption, tooltip and icon key are then not applied.
            FunctionMenuBuilderItem child = FindStandardFunction(appId, this._menu);
            
            if (child == null)
            {
                FunctionMenuBuilderItem childItem = new FunctionMenuBuilderItem(appId, captionIconKey);

                childItem.Caption = caption;
                childItem.Tooltip = tooltip;

                // Read only for new items, which clears the separator flag.
                childItem.IsFirstOfGroup = this.HasSeparator;

                child = childItem;

                // New items aimed at the root go into the DTMFunctions submenu instead, and that
                // submenu is enabled. This also applies to template elements that follow the
                // marker at top level.
                if (this._dtmFunctionsItem != null && currentBranch == this._menu)
                {
                    currentBranch = this._dtmFunctionsItem;
                    currentBranch.Enabled = true;
                }

                currentBranch.Add(child);
            }

            // -1 means no id; otherwise the number is stored as text, e.g. 42 becomes "42", on new
            // and reused items alike.
            if (functionId != -1)
            {
                child.FunctionId = functionId.ToString();
            }

            return child;
        }

        /// <summary>
        /// Same lookup and placement as the overload above, but keeps the FunctionItem on new items
        /// and takes the id from an ExecutableFunction; a reused item keeps whatever FunctionItem
        /// it had.
        /// </summary>
        private FunctionMenuBuilderItem MakeOrUseItem(FunctionMenuBuilderItem currentBranch, string appId, FunctionItem functionItem, string caption, string tooltip)
        {
            FunctionMenuBuilderItem child = FindStandardFunction(appId, this._menu);
            
            if (child == null)
            {
                FunctionMenuBuilderItem childItem = new FunctionMenuBuilderItem(appId);

                childItem.Caption = caption;
                childItem.Tooltip = tooltip;

                childItem.IsFirstOfGroup = this.HasSeparator;
                childItem.FunctionItem = functionItem;

                child = childItem;

                if (this._dtmFunctionsItem != null && currentBranch == this._menu)
                {
                    currentBranch = this._dtmFunctionsItem;
                    currentBranch.Enabled = true;
                }

                currentBranch.Add(child);
            }

            // Documents and groups leave FunctionId unchanged here; InsertDocument sets it
            // afterwards.
            if (functionItem is ExecutableFunction)
            {
                child.FunctionId = (functionItem as ExecutableFunction).FunctionId.ToString();
            }

            return child;
        }

        private void InsertFunctions(FunctionMenuBuilderItem parent, DTMFunctions functions, bool top)
        {
            // With top true the container's children go straight into parent; the shown callers
            // pass false. An empty application id means a new submenu is always created.
            FunctionMenuBuilderItem item = top ? parent : this.MakeOrUseItem(parent, string.Empty, -1, functions.Label, functions.Help, "");

            // Status is applied before the children so that their SetStatus calls can recompute
            // this item's Enabled afterwards.
            SetStatus(item, functions.Status);

            this.InsertFunctionItems(item, functions.Children);

            // Runs last and overrides the status: a submenu that received no children is disabled.
            if (item.Children != null && item.Children.Count == 0)
            {
                item.Enabled = false;
            }
        }

        private void InsertFunctions(FunctionMenuBuilderItem parent, FunctionGroup functions, bool top)
        {
            string applicationId = string.Empty;
            // A group with an id, such as the wrappers made by ArrangeFunctionItems, can take over
            // an unused item of the same id.
            if (functions.ApplicationId.HasValue)
            {
                applicationId = functions.ApplicationId.Value.ToString();
            }

            FunctionMenuBuilderItem item = top ? parent : MakeOrUseItem(parent, applicationId, functions, functions.Label, functions.Descriptor);
            // Marked used before inserting children, so children sharing the group's id do not
            // match it again and are created beneath it. Example: wrapper A with A1 and A2 reuses
            // template item A, then A1 and A2 become two new children under it.
            item.IsUsed = true;
            this.SetStatus(item, functions);

            this.InsertFunctionItems(item, functions.FunctionItems);

            if (item.Children != null && item.Children.Count == 0)
            {
                item.Enabled = false;
            }
        }

        /// <summary>
        /// This method assumes to use FDT12x.
        /// </summary>
        /// <param name="parent">
        /// The parent.
        /// </param>
        /// <param name="standardFunctions">
        /// The standard functions.
        /// </param>
        private void InsertStandardFunctions(FunctionMenuBuilderItem parent, DTMStandardFunctions standardFunctions)
        {
            // Caption comes from Name and tooltip from Help; the id lets an unused template
            // StandardMenu item of the same id be reused.
            FunctionMenuBuilderItem item = MakeOrUseItem(parent, standardFunctions.ApplicationID.ToString(), -1,
                standardFunctions.Name, standardFunctions.Help, "");

            SetStatus(item, standardFunctions.Status);

            // Only Function and Functions children are inserted; other element types inside a
            // standard-functions container are skipped.
            foreach (DTMFunctionBaseElement child in standardFunctions.Children)
            {
                switch (child.Type)
                {
                    case DTMFunctionBaseElement.DTMFunctionTypeEnum.Function:
                        this.InsertFunction(item, (DTMFunction)child);
                        break;

                    case DTMFunctionBaseElement.DTMFunctionTypeEnum.Functions:
                        this.InsertFunctions(item, (DTMFunctions)child, false);
                        break;
                    default:
                        break;
                }
            }

            if (item.Children != null && item.Children.Count == 0)
            {
                item.Enabled = false;
            }
        }

        /// <summary>
        /// Dispatches each DTM element by its Type; unknown types are skipped.
        /// </summary>
        private void InsertFunctionItems(FunctionMenuBuilderItem parent, IEnumerable<DTMFunctionBaseElement> elements)
        {
            foreach (DTMFunctionBaseElement item in elements)
            {
                switch (item.Type)
                {
                    case DTMFunctionBaseElement.DTMFunctionTypeEnum.StandardFunctions:
                        this.InsertStandardFunctions(parent, (DTMStandardFunctions)item);
                        break;

                    case DTMFunctionBaseElement.DTMFunctionTypeEnum.Functions:
                        this.InsertFunctions(parent, (DTMFunctions)item, false);
                        break;

                    case DTMFunctionBaseElement.DTMFunctionTypeEnum.StandardFunction:
                        this.InsertStandardFunction(parent, (DTMStandardFunction)item);
                        break;

                    case DTMFunctionBaseElement.DTMFunctionTypeEnum.Function:
                        this.InsertFunction(parent, (DTMFunction)item);
                        break;

                    case DTMFunctionBaseElement.DTMFunctionTypeEnum.Document:
                        this.InsertDocument(parent, (DTMDocument)item);
                        break;

                    default:
                        break;
                }

            }
        }

        private void InsertFunctionItems(FunctionMenuBuilderItem parent, IEnumerable<FunctionItem> functionItems)
        {
            // A null collection is treated as empty.
            if (functionItems == null)
            {
                return;
            }

            foreach (FunctionItem item in functionItems)
            {
                if (item is ExecutableFunction)
                {
                    // Executables with an application id take the standard-function path, so they
                    // can land in a template slot; others always get a new item.
                    if ((item as ExecutableFunction).ApplicationId.HasValue)
                    {
                        InsertStandardFunction(parent, item as ExecutableFunction);
                    }
                    else
                    {
                        InsertFunction(parent, item as ExecutableFunction);
                    }
                }
                else if (item is DocumentFunction)
                {
                    InsertDocument(parent, item as DocumentFunction);
                }
                else if (item is FunctionGroup)
                {
                    InsertFunctions(parent, item as FunctionGroup, false);
                }
            }

        }

        private void InsertFunction(FunctionMenuBuilderItem parent, DTMFunction function)
        {
            string applicationId = string.Empty;
            
            // An empty id means no reuse, so each DTMFunction gets its own item under parent or
            // the DTMFunctions submenu.
            FunctionMenuBuilderItem child = this.MakeOrUseItem(parent, applicationId, function.FunctionID, function.Label, function.Help, "");

            SetStatus(child, function.Status);
        }

        private void InsertFunction(FunctionMenuBuilderItem parent, ExecutableFunction functionItem)
        {
            string applicationId = string.Empty;

            FunctionMenuBuilderItem child = this.MakeOrUseItem(parent, applicationId, functionItem, functionItem.Label, functionItem.Descriptor);
            child.IsUsed = true;

            this.SetStatus(child, functionItem);
        }

        /// <summary>
        /// Inserts the standard function.
        /// </summary>
        /// <param name="parent">
        /// The parent.
        /// </param>
        /// <param name="function">
        /// The function.
        /// </param>
        private void InsertStandardFunction(FunctionMenuBuilderItem parent, DTMStandardFunction function)
        {
            // The id name is also used as the caption; ReplaceTemplates later swaps in the
            // template caption when the template lists this id.
            string applicationId = function.ApplicationID.ToString();
            FunctionMenuBuilderItem child = this.MakeOrUseItem(parent, applicationId, function.FunctionID, applicationId,
                function.Help, "");

            SetStatus(child, function.Status);
        }

        private void InsertStandardFunction(FunctionMenuBuilderItem parent, ExecutableFunction functionItem)
        {
            string applicationId = functionItem.ApplicationId.ToString();
            
            FunctionMenuBuilderItem child = this.MakeOrUseItem(parent, applicationId, functionItem, functionItem.Label, functionItem.Descriptor);
            // Set again here because MakeOrUseItem leaves a reused item's FunctionItem untouched.
            child.FunctionItem = functionItem;
            // Marked used from now on, so a later executable with the same id gets a separate
            // item.
            child.IsUsed = true;

            this.SetStatus(child, functionItem);
        }

        /// <summary>
        /// Inserts the document.
        /// </summary>
        /// <param name="parent">
        /// The parent.
        /// </param>
        /// <param name="document">
        /// The document.
        /// </param>
        private void InsertDocument(FunctionMenuBuilderItem parent, DTMDocument document)
        {
            string appId = string.Empty;
            FunctionMenuBuilderItem item = this.MakeOrUseItem(parent, appId, -1, document.Label, document.Help, "");
            // FunctionId carries the document path instead of a number.
            item.FunctionId = document.Path;
            // Forced on; this overload applies no status to documents.
            item.Enabled = true;

            if (document.OpenWithIsMimeType)
            {
                string[] openWithList = document.OpenWith;
                // Several applications produce one child per application with FunctionId
                // "path;application"; exactly one is folded into the item itself, e.g. path p and
                // application x give "p;x"; none leaves the path alone.
                if (openWithList.Length > 1)
                {
                    foreach (string appName in openWithList)
                    {
                        FunctionMenuBuilderItem clildForMime = MakeOrUseItem(item, string.Empty, -1, appName, document.Help, "");
                        clildForMime.FunctionId = document.Path + ";" + appName;
                    }
                }
                else if (openWithList.Length == 1)
                {
                    item.FunctionId = document.Path + ";" + openWithList[0];
                }
            }
        }

        private void InsertDocument(FunctionMenuBuilderItem parent, DocumentFunction functionItem)
        {
            string appId = string.Empty;
            FunctionMenuBuilderItem item = this.MakeOrUseItem(parent, appId, functionItem, functionItem.Label, functionItem.Descriptor);
            // OriginalString keeps the path or URL text as it was given.
            item.FunctionId = functionItem.Document.PathOrUrl.OriginalString;
            item.IsUsed = true;

            this.SetStatus(item, functionItem);
        }

        /// <summary>
        /// Walks the whole tree from item, including the root; the first template entry with the
        /// same ApplicationId supplies caption, tooltip and EnabledAlthoughDisabled.
        /// </summary>
        private void ReplaceTemplates(FunctionMenuBuilderItem item)
        {
            foreach (FunctionMenuBuilderItem templateItems in this._standardFunctionTemplateItems)
            {
                if (item.ApplicationId == templateItems.ApplicationId)
                {
                    item.Caption = templateItems.Caption;
                    item.Tooltip = templateItems.Tooltip;
                    item.EnabledAlthoughDisabled = templateItems.EnabledAlthoughDisabled;
                    break;
                }
            }

            foreach (FunctionMenuBuilderItem childItem in item.Children)
            {
                ReplaceTemplates(childItem);
            }
        }

        /// <summary>
        /// Element and attribute names read from the template; XML names are case-sensitive, so
        /// attributes must be spelled exactly, e.g. appID.
        /// </summary>
        private static class TemplateTokens
        {
            public const string Main = "Main";
            public const string StandardFunctionNames = "StandardFunctionNames";
            public const string StandardMenu = "StandardMenu";
            public const string Separator = "Separator";
            public const string SubMenu = "SubMenu";
            public const string DTMFunctions = "DTMFunctions";
            public const string Data = "Data";
            public const string ApplicationId = "appID";
            public const string MenuTemplate = "MenuTemplate";
            public const string Caption = "caption";
            public const string Tooltip = "tooltip";
            public const string KeyName = "keyName";
            public const string IconKey = "IconKey";
        }
    }
}
