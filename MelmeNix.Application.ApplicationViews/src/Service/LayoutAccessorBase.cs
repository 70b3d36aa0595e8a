namespace MelmeNix.Application.ApplicationViews.Service
{
    using System;
    using DevExpress.Xpf.Grid;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Service;
    using MelmeNix.Application.PersistencyControl;
    using MelmeNix.Application.Infrastructure.Utility;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// Grid Control Layout Base
    /// </summary>
    public abstract class LayoutAccessorBase : ILayoutAccessor
    {
        /// <summary>
        /// The view layout root node name
        /// </summary>
        private const string ViewLayoutRootNodeName = "ViewLayoutRoot";

        /// <summary>
        /// The grid layout setting element name
        /// </summary>
        private const string GridLayoutSettingElementName = "GridLayoutSetting";

        /// <summary>
        /// The search panel setting element name
        /// </summary>
        private const string SearchPanelSettingElementName = "SearchPanelSetting";

        /// <summary>
        /// The show filter panel mode setting element name
        /// </summary>
        private const string ShowFilterPanelModeSettingElementName = "ShowFilterPanelModeSetting";

        /// <summary>
        /// The group panel setting element name
        /// </summary>
        private const string GroupPanelSettingElementName = "GroupPanelSetting";

        /// <summary>
        /// The show auto filter row setting element name
        /// </summary>
        private const string ShowAutoFilterRowSettingElementName = "ShowAutoFilterRowSetting";

        /// <summary>
        /// Backing variable for <see cref="Grid"/> property.
        /// </summary>
        private GridDataControlBase gridDataControlBase;

        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutAccessorBase"/> class.
        /// </summary>
        /// <param name="layoutSettings">The layout settings.</param>
        /// <param name="gridControlProvider">The grid control provider.</param>
        /// <param name="xmlDocumentHelper">The XML document helper.</param>
        protected LayoutAccessorBase(ILayoutSettings layoutSettings, IGridControlProvider gridControlProvider, IXmlDocumentHelper xmlDocumentHelper)
        {
            this.GridControlProvider = gridControlProvider;
            this.XmlDocumentHelper = xmlDocumentHelper;
            this.LayoutSettings = layoutSettings;
            // Each accessor listens until its own grid turns up, then restores the saved layout
            // onto it.
            this.GridControlProvider.GridControlLocated += this.GridControlLocated;
        }

        /// <summary>
        /// Gets or sets the XML document helper.
        /// </summary>
        /// <value>
        /// The XML document helper.
        /// </value>
        private IXmlDocumentHelper XmlDocumentHelper { get; set; }

        /// <summary>
        /// Finds the grid by name.
        /// </summary>
        protected abstract void FindGrid();

        /// <summary>
        /// Gets or sets the grid control provider.
        /// </summary>
        /// <value>
        /// The grid control provider.
        /// </value>
        protected IGridControlProvider GridControlProvider { get; set; }

        /// <summary>
        /// Returns a random temporary file path.
        /// </summary>
        /// <value>
        /// The name of the temp file.
        /// </value>
        protected static string TempFileName
        {
            get
            {
                // A new GUID per read gives a fresh path, so two reads never return the same file
                // name.
                return Path.GetTempPath() + Guid.NewGuid();
            }
        }

        /// <summary>
        /// Occurs when the grid control located.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void GridControlLocated(object sender, EventArgs e)
        {
            // The event fires for any region, so the accessor looks up its own grid and stays
            // subscribed while that grid is still null.
            this.FindGrid();
            if (this.Grid != null)
            {
                this.RestoreLayout();
                // Unsubscribing after the first restore stops later grid events from overwriting
                // what the user has changed since.
                this.GridControlProvider.GridControlLocated -= this.GridControlLocated;
            }
        }

        /// <summary>
        /// Gets the name of the area.
        /// </summary>
        /// <value>
        /// The name of the area.
        /// </value>
        public string Name { get; protected set; }

        /// <summary>
        /// Gets or sets the table view.
        /// </summary>
        /// <value>
        /// The table view.
        /// </value>
        protected DataViewBase TableView { get; set; }

        /// <summary>
        /// Gets or sets the grid.
        /// </summary>
        /// <value>
        /// The grid.
        /// </value>
        protected GridDataControlBase Grid
        {
            get
            {
                return this.gridDataControlBase;
            }

            set
            {
                this.gridDataControlBase = value;
                // TableView follows Grid; when the value is neither a GridControl nor a
                // TreeListControl, TableView keeps its previous value.
                var grid = this.gridDataControlBase as GridControl;
                if (grid != null)
                {
                    this.TableView = grid.View;
                }
                else
                {
                    var treeList = this.gridDataControlBase as TreeListControl;
                    if (treeList != null)
                    {
                        this.TableView = treeList.View;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the default setting.
        /// </summary>
        /// <value>
        /// The name of the default setting.
        /// </value>
        protected string DefaultSettingName { get; set; }

        /// <summary>
        /// Gets or sets the layout settings.
        /// </summary>
        /// <value>
        /// The layout settings.
        /// </value>
        protected ILayoutSettings LayoutSettings { get; set; }

        /// <summary>
        /// Gets or sets the layout setting value.
        /// </summary>
        /// <value>
        /// The layout setting value.
        /// </value>
        protected string LayoutSettingValue { get; set; }

        /// <summary>
        /// Restores the layout.
        /// </summary>
        public virtual void RestoreLayout()
        {
            this.CheckGrid();

            if (this.Grid == null)
            {
                return;
            }

            // With no saved setting, the grid is set to the built-in default instead of being left
            // as it was.
            if (string.IsNullOrEmpty(this.LayoutSettingValue))
            {
                this.ResetLayout();
            }
            else
            {
                this.RetrieveAndRestoreLayout(this.LayoutSettingValue);
            }
        }

        /// <summary>
        /// Prepares the save layout.
        /// </summary>
        public virtual void PrepareSaveLayout()
        {
        }

        /// <summary>
        /// Finish the save layout.
        /// </summary>
        public virtual void FinishSaveLayout()
        {
        }

        /// <summary>
        /// Stores the layout.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Disposed by the stream reader.")]
        public virtual void StoreLayout()
        {
            this.CheckGrid();

            if (this.Grid != null)
            {
                // PrepareSaveLayout and FinishSaveLayout bracket the save, so subclasses can
                // change the grid for saving and undo it afterwards.
                this.PrepareSaveLayout();

                var tempFileName = TempFileName;
                // The grid library saves its layout to a file path, so the XML takes a round trip
                // through a temporary file to become a string.
                this.SaveLayoutToXml(tempFileName);

                // Update grid layout settings.
                using (var reader = new StreamReader(File.Open(tempFileName, FileMode.Open)))
                {
                    var gridLayoutXml = reader.ReadToEnd();
                    string newLayout = this.ComposeGridLayoutToXml(gridLayoutXml);
                    this.StoreLayoutSetting(newLayout);
                }

                // The reader is disposed before this point, so the file is no longer open when it
                // is deleted.
                if (File.Exists(tempFileName))
                {
                    File.Delete(tempFileName);
                }

                this.FinishSaveLayout();
            }
        }

        /// <summary>
        /// Stores the layout setting.
        /// </summary>
        /// <param name="layout">The layout.</param>
        protected abstract void StoreLayoutSetting(string layout);

        /// <summary>
        /// Resets the layout.
        /// </summary>
        public virtual void ResetLayout()
        {
            if (this.Grid != null)
            {
                // The resource key is DefaultSettingName with its last extension removed; for
                // example "DefaultMonitorViewLayout.config" becomes "DefaultMonitorViewLayout".
                // The name must contain a dot, because LastIndexOf returns -1 otherwise and
                // Substring throws.
                string newLayoutSettings = OEMResourcesManager.Current.GetString(this.DefaultSettingName.Substring(0, this.DefaultSettingName.LastIndexOf('.'))); // Read settings from the resource file.
                if (string.IsNullOrEmpty(newLayoutSettings))
                {
                    // Falls back to the embedded default file only when the resource string is
                    // missing or empty.
                    newLayoutSettings = this.ReadDefaultLayoutSetting(); // Read default layout configure file from embedded folder
                }

                this.RetrieveAndRestoreLayout(newLayoutSettings);
            }
        }

        /// <summary>
        /// Gets the current layout.
        /// </summary>
        /// <returns>
        /// current layout
        /// </returns>
        public virtual string GetLayout()
        {
            // Stays empty when no grid can be found, and SetLayout treats an empty string as a
            // request to reset.
            string tempLayoutSetting = string.Empty;

            this.CheckGrid();

            if (this.Grid != null)
            {
                this.PrepareSaveLayout();

                var tempFileName = TempFileName;
                this.SaveLayoutToXml(tempFileName);

                using (var fileStream = File.Open(tempFileName, FileMode.Open))
                {
                    var reader = new StreamReader(fileStream);
                    var gridLayoutXml = reader.ReadToEnd();
                    tempLayoutSetting = this.ComposeGridLayoutToXml(gridLayoutXml);
                }

                if (File.Exists(tempFileName))
                {
                    File.Delete(tempFileName);
                }

                this.FinishSaveLayout();
            }

            return tempLayoutSetting;
        }

        /// <summary>
        /// Sets the layout(always a xml string).
        /// </summary>
        /// <param name="newLayout">The new layout.</param>
        public virtual void SetLayout(string newLayout)
        {
            this.CheckGrid();

            if (this.Grid == null)
            {
                return;
            }

            // An empty layout string resets the grid to its default rather than leaving it
            // unchanged.
            if (string.IsNullOrEmpty(newLayout))
            {
                this.ResetLayout();
                return;
            }

            var tempLayout = (string)newLayout.Clone();
            this.RetrieveAndRestoreLayout(tempLayout);
        }

        /// <summary>
        /// Composes the grid layout to XML.
        /// </summary>
        /// <param name="gridLayoutXml">The grid layout XML.</param>
        /// <returns>
        /// The xml document to be stored.
        /// </returns>
        protected virtual string ComposeGridLayoutToXml(string gridLayoutXml)
        {
            ////<ViewLayoutRoot>
            ////  <GridLayoutSetting Value="<gridLayoutXml></gridLayoutXml>"/>
            ////  <SearchPanelSetting Value="bool.Parse(")"/>
            ////  <ShowFilterPanelModeSetting Value="ShowFilterPanelMode.ShowAlways"/>
            ////  <GroupPanelSetting Value="bool.Parse()"/>
            ////  <ShowAutoFilterRowSetting Value="bool.Parse()"/>
            ////<ViewLayoutRoot>

            XmlDocument layoutDoc;
            XmlElement layoutDocRoot;
            this.ComposeGridFullLayout(gridLayoutXml, out layoutDoc, out layoutDocRoot);

            return layoutDoc.OuterXml;
        }

        /// <summary>
        /// Composes the grid full layout.
        /// </summary>
        /// <param name="gridLayoutXml">The grid layout XML.</param>
        /// <param name="fullLayoutDocument">The full layout document.</param>
        /// <param name="layoutDocumentRootNode">The layout document root node.</param>
        protected void ComposeGridFullLayout(string gridLayoutXml, out XmlDocument fullLayoutDocument, out XmlElement layoutDocumentRootNode)
        {
            ////<ViewLayoutRoot>
            ////  <GridLayoutSetting Value="<gridLayoutXml></gridLayoutXml>"/>
            ////  <SearchPanelSetting Value="bool.Parse(")"/>
            ////  <ShowFilterPanelModeSetting Value="ShowFilterPanelMode.ShowAlways"/>
            ////  <GroupPanelSetting Value="bool.Parse()"/>
            ////  <ShowAutoFilterRowSetting Value="bool.Parse()"/>
            ////<ViewLayoutRoot>

            fullLayoutDocument = new XmlDocument();
            layoutDocumentRootNode = fullLayoutDocument.CreateElement(ViewLayoutRootNodeName);
            fullLayoutDocument.AppendChild(layoutDocumentRootNode);

            this.AppendChildToElement(fullLayoutDocument, layoutDocumentRootNode, GridLayoutSettingElementName, gridLayoutXml);
            // The actual visibility is stored, not the setting, so the saved value matches what
            // the user sees.
            this.AppendChildToElement(fullLayoutDocument, layoutDocumentRootNode, SearchPanelSettingElementName, this.TableView.ActualShowSearchPanel.ToString());
            this.AppendChildToElement(fullLayoutDocument, layoutDocumentRootNode, ShowFilterPanelModeSettingElementName, this.TableView.ShowFilterPanelMode.ToString());

            var gridView = this.TableView as TableView;
            if (gridView != null)
            {
                // GroupPanelSetting is always written: the value is real for table views and empty
                // for tree list views, so each document keeps the same set of elements.
                this.AppendChildToElement(fullLayoutDocument, layoutDocumentRootNode, GroupPanelSettingElementName, gridView.ShowGroupPanel.ToString());
                this.AppendChildToElement(fullLayoutDocument, layoutDocumentRootNode, ShowAutoFilterRowSettingElementName, gridView.ShowAutoFilterRow.ToString());
            }

            var treeListView = this.TableView as TreeListView;
            if (treeListView != null)
            {
                // An empty value makes RestoreGroupPanelLayout skip the group panel, which is set
                // only on table views.
                this.AppendChildToElement(fullLayoutDocument, layoutDocumentRootNode, GroupPanelSettingElementName, string.Empty);
                this.AppendChildToElement(fullLayoutDocument, layoutDocumentRootNode, ShowAutoFilterRowSettingElementName, treeListView.ShowAutoFilterRow.ToString());
            }
        }

        /// <summary>
        /// Retrieves the and restore layout.
        /// </summary>
        /// <param name="layoutSettings">The layout settings.</param>
        protected void RetrieveAndRestoreLayout(string layoutSettings)
        {
            // Every part of a restore is skipped for a missing setting; restoring an empty
            // document does nothing.
            if (string.IsNullOrEmpty(layoutSettings))
            {
                return;
            }

            string targetLayout = this.RetrieveValueByKeyFromSetting(GridLayoutSettingElementName, layoutSettings);
            // Column layout is restored first; the panel flags that follow are applied on top of
            // it.
            this.RestoreGridLayout(targetLayout);

            string searchPanelLayout = this.RetrieveValueByKeyFromSetting(SearchPanelSettingElementName, layoutSettings);
            this.RestoreSearchPanelLayout(searchPanelLayout);

            string showFilterPanelModeLayout = this.RetrieveValueByKeyFromSetting(
                ShowFilterPanelModeSettingElementName,
                layoutSettings);
            this.RestoreShowFilterPanelModeLayout(showFilterPanelModeLayout);

            string groupPanelLayout = this.RetrieveValueByKeyFromSetting(GroupPanelSettingElementName, layoutSettings);
            this.RestoreGroupPanelLayout(groupPanelLayout);

            string showAutoFilterRowLayout = this.RetrieveValueByKeyFromSetting(
                ShowAutoFilterRowSettingElementName,
                layoutSettings);
            this.RestoreShowAutoFilterRowLayout(showAutoFilterRowLayout);

            // Clear filter string by reseting.
            this.ClearFilterString();
        }

        /// <summary>
        /// Clears the filter string.
        /// </summary>
        protected virtual void ClearFilterString()
        {
            this.Grid.FilterString = string.Empty;
        }

        /// <summary>
        /// Reads the default layout setting.
        /// </summary>
        /// <returns>Default layout settings.</returns>
        protected virtual string ReadDefaultLayoutSetting()
        {
            return EmbeddedResourceReader.GetEmbeddedResourceAsString("Config.Layout." + this.DefaultSettingName);
        }

        /// <summary>
        /// Checks the grid.
        /// </summary>
        protected void CheckGrid()
        {
            if (this.Grid == null)
            {
                this.FindGrid();
            }
        }

        /// <summary>
        /// Retrieves the value by key from setting.
        /// </summary>
        /// <param name="keyName">Name of the key.</param>
        /// <param name="layoutSettings">The layout settings.</param>
        /// <returns>
        /// Matched value.
        /// </returns>
        protected string RetrieveValueByKeyFromSetting(string keyName, string layoutSettings)
        {
            return this.XmlDocumentHelper.GetValueFromXmlContext(layoutSettings, keyName);
        }

        /// <summary>
        /// Appends a new child node to the XML document.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        /// <param name="parentElement">The parent element.</param>
        /// <param name="newElementName">New name of the element.</param>
        /// <param name="newElementValue">New value of the element.</param>
        protected void AppendChildToElement(
            XmlDocument xmlDocument,
            XmlElement parentElement,
            string newElementName,
            string newElementValue)
        {
            var newElement = xmlDocument.CreateElement(newElementName);
            newElement.SetAttribute("Value", newElementValue);
            parentElement.AppendChild(newElement);
        }

        /// <summary>
        /// Restores the grid layout.
        /// </summary>
        /// <param name="layout">The layout.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Disposed by the stream writer!")]
        private void RestoreGridLayout(string layout)
        {
            if (string.IsNullOrEmpty(layout))
            {
                return;
            }

            var tempFileName = TempFileName;
            using (var writer = new StreamWriter(File.Open(tempFileName, FileMode.CreateNew)))
            {
                writer.Write(layout);
            }

            this.RestoreLayoutFromXml(tempFileName);

            if (File.Exists(tempFileName))
            {
                File.Delete(tempFileName);
            }
        }

        /// <summary>
        /// Restores the search panel layout.
        /// </summary>
        /// <param name="layout">The layout.</param>
        private void RestoreSearchPanelLayout(string layout)
        {
            if (string.IsNullOrEmpty(layout))
            {
                return;
            }

            // bool.Parse throws on any text other than true or false, unlike the TryParse calls in
            // the other restores.
            if (bool.Parse(layout))
            {
                this.TableView.ShowSearchPanel(false);
            }
            else
            {
                this.TableView.HideSearchPanel();
            }
        }

        /// <summary>
        /// Restores the group panel layout.
        /// </summary>
        /// <param name="layout">The layout.</param>
        private void RestoreGroupPanelLayout(string layout)
        {
            if (string.IsNullOrEmpty(layout))
            {
                return;
            }

            bool canShowGroupPanel;
            var isParsed = bool.TryParse(layout, out canShowGroupPanel);
            var gridView = this.TableView as TableView;
            if (gridView != null)
            {
                // Text that does not parse counts as false and hides the group panel.
                gridView.ShowGroupPanel = canShowGroupPanel && isParsed;
            }
        }

        /// <summary>
        /// Restores the show filter panel mode layout.
        /// </summary>
        /// <param name="layout">The layout.</param>
        private void RestoreShowFilterPanelModeLayout(string layout)
        {
            if (string.IsNullOrEmpty(layout))
            {
                return;
            }

            ShowFilterPanelMode showFilterPanelMode;
            var isParsed = Enum.TryParse(layout, out showFilterPanelMode);
            if (isParsed)
            {
                this.TableView.ShowFilterPanelMode = showFilterPanelMode;
            }
            else
            {
                // A mode name that does not parse hides the filter panel rather than keeping its
                // current mode.
                this.TableView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
            }
        }

        /// <summary>
        /// Restores the show automatic filter row layout.
        /// </summary>
        /// <param name="layout">The layout.</param>
        private void RestoreShowAutoFilterRowLayout(string layout)
        {
            if (string.IsNullOrEmpty(layout))
            {
                return;
            }

            bool canShowAutoFilterRow;
            var isParsed = bool.TryParse(layout, out canShowAutoFilterRow);
            var gridView = this.TableView as TableView;
            if (gridView != null)
            {
                // Text that does not parse counts as false and hides the auto filter row.
                gridView.ShowAutoFilterRow = isParsed && canShowAutoFilterRow;
            }
            else
            {
                var treeView = this.TableView as TreeListView;
                if (treeView != null)
                {
                    treeView.ShowAutoFilterRow = isParsed && canShowAutoFilterRow;
                }
            }
        }

        /// <summary>
        /// Restores the layout from XML.
        /// </summary>
        /// <param name="path">The file path.</param>
        protected virtual void RestoreLayoutFromXml(string path)
        {
            ((DataControlBase)this.Grid).RestoreLayoutFromXml(path);
        }

        /// <summary>
        /// Saves the layout to XML.
        /// </summary>
        /// <param name="path">The file path.</param>
        protected virtual void SaveLayoutToXml(string path)
        {
            ((DataControlBase)this.Grid).SaveLayoutToXml(path);
        }
    }
}
