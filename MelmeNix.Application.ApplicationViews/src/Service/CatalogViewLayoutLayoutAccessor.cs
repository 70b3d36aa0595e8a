using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Xml;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.PersistencyControl;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// This is the accessor for changing catalog view layout.
    /// </summary>
    [Export(typeof(ILayoutAccessor))]
    public class CatalogViewLayoutLayoutAccessor : LayoutAccessorBase
    {
        /// <summary>
        /// This is the XML key under which the filter criteria are stored next to the grid layout,
        /// in the same layout string. Reading and writing must use the same name.
        /// </summary>
        private const string DeviceCatalogueFilterSettingElementName = "DeviceCatalogueFilterSetting";
        private readonly IDeviceCatalogueFilter _deviceCatalogueFilter;

        /// <summary>
        /// Constructor of this class.
        /// </summary>
        [ImportingConstructor]
        public CatalogViewLayoutLayoutAccessor(ILayoutSettings layoutSettings, IGridControlProvider gridControlProvider, IXmlDocumentHelper xmlDocumentHelper, IDeviceCatalogueFilter deviceCatalogueFilter)
            : base(layoutSettings, gridControlProvider, xmlDocumentHelper)
        {
            Name = "CatalogViewLayoutAccessor";
            DefaultSettingName = "DefaultCatalogViewLayout.config";

            // When no saved setting exists, the resource name is the default file name with its
            // last extension removed. For example, "DefaultCatalogViewLayout.config" becomes
            // "DefaultCatalogViewLayout".
            LayoutSettingValue = layoutSettings.CatalogViewLayoutSetting;
            //check the default setting
            if (string.IsNullOrEmpty(LayoutSettingValue))
            {
                var index = DefaultSettingName.LastIndexOf('.');
                var resourceName = DefaultSettingName.Substring(0, index);

                LayoutSettingValue = OEMResourcesManager.Current.GetString(resourceName);
            }

            _deviceCatalogueFilter = deviceCatalogueFilter;
        }

        /// <summary>
        /// Find the catalog grid.
        /// </summary>
        protected override void FindGrid()
        {
            Grid = GridControlProvider.DeviceCatalogGrid;
        }

        /// <summary>
        /// Store layout to properties.
        /// </summary>
        /// <param name="layout">layout to save.</param>
        protected override void StoreLayoutSetting(string layout)
        {
            LayoutSettings.CatalogViewLayoutSetting = layout;
        }

        /// <summary>
        /// Clear filtering string for grid.
        /// </summary>
        protected override void ClearFilterString()
        {
        }

        /// <summary>
        /// Reset layout.
        /// </summary>
        public override void ResetLayout()
        {
            // The flag stays raised while the grid layout changes, so the filter can tell
            // layout-driven changes apart. The saved criteria are applied again only after the
            // flag is cleared. The flag is not reset if the base call throws.
            _deviceCatalogueFilter.IsResettingOrRestoringLayout = true;

            base.ResetLayout();

            _deviceCatalogueFilter.IsResettingOrRestoringLayout = false;
            _deviceCatalogueFilter.RestoreDeviceFilterCriteria();
        }  

        /// <summary>
        /// Restore the layout for catalog view (host control can change the layout by drag and drop).
        /// </summary>
        public override void RestoreLayout()
        {         
            _deviceCatalogueFilter.IsResettingOrRestoringLayout = true;

            // An empty setting leaves the grid as it is, but the filter criteria are still
            // restored.
            if (!string.IsNullOrEmpty(LayoutSettingValue))
            {
                base.RestoreLayout();
            }

            _deviceCatalogueFilter.IsResettingOrRestoringLayout = false;
            _deviceCatalogueFilter.RestoreDeviceFilterCriteria();
        }

        /// <summary>
        /// Get the xml for current layout.
        /// </summary>
        public override string GetLayout()
        {
            var result = string.Empty;

            // CheckGrid may leave Grid null, for example before the catalog grid exists. In that
            // case an empty string is returned.
            CheckGrid();

            if (Grid == null)
            {
                return result;
            }

            PrepareSaveLayout();

            // The grid layout goes to a temporary file and is read back as text. The file is
            // deleted only on the success path, so an exception while reading leaves it on disk.
            // PrepareSaveLayout and FinishSaveLayout must enclose the save.
            var fileName = TempFileName;
            SaveLayoutToXml(fileName);
            using (var stream = File.Open(fileName, FileMode.Open))
            {
                var reader = new StreamReader(stream);
                var layout = reader.ReadToEnd();

                result = CreateFullLayout(layout);
            }

            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            FinishSaveLayout();

            return result;
        }

        /// <summary>
        /// Applies new layout.
        /// </summary>
        /// <param name="newLayout">New layout to apply.</param>
        public override void SetLayout(string newLayout)
        {            
            CheckGrid();
            if (Grid == null)
            {
                return;
            }

            // An empty layout means reset. The defaults apply, and the filter is restored from its
            // own saved criteria, not from the layout.
            if (string.IsNullOrEmpty(newLayout))
            {
                ResetLayout();
                return;
            }

            // The grid layout is restored first, then the filter is read out of the same combined
            // string.
            var layout = (string)newLayout.Clone();

            RetrieveAndRestoreLayout(layout);
            SetDeviceCatalogueFilter(layout);
        }        

        /// <summary>
        /// Combine the grid layout and catalog filter information together.
        /// </summary>
        /// <param name="gridLayout">grid layout.</param>
        /// <returns>combined the layout and filter information.</returns>
        private string CreateFullLayout(string gridLayout)
        {
            XmlDocument gridDoc;
            XmlElement gridRootElement;
            // The filter XML is appended as a child under the grid's root element, and
            // SetDeviceCatalogueFilter reads it back by the same key.
            ComposeGridFullLayout(gridLayout, out gridDoc, out gridRootElement);

            var deviceCatalogueDoc = _deviceCatalogueFilter.SaveDeviceFilterCriteriaToXml();

            AppendChildToElement(gridDoc, gridRootElement, DeviceCatalogueFilterSettingElementName, deviceCatalogueDoc);
            return gridDoc.OuterXml;
        }

        /// <summary>
        /// Set the catalog filter with new layout.
        /// </summary>
        /// <param name="newLayout">new layout to set.</param>
        private void SetDeviceCatalogueFilter(string newLayout)
        {
            var deviceCatalogueDoc = RetrieveValueByKeyFromSetting(DeviceCatalogueFilterSettingElementName, newLayout);

            _deviceCatalogueFilter.RestoreDeviceFilterCriteriaFromXml(deviceCatalogueDoc);
        }
    }
}
