namespace MelmeNix.Application.ApplicationViews.Service
{
    using System;
    using System.ComponentModel.Composition;

    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Service;
    using MelmeNix.Application.PersistencyControl;

    /// <summary>
    /// Provide the capability to access the layout for NetworkView grid.
    /// </summary>
    [Export(typeof(ILayoutAccessor))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NetworkViewLayoutAccessor : LayoutAccessorBase
    {
        /// <summary>
        /// Holds the user's filter between PrepareSaveLayout and FinishSaveLayout, so the filter is
        /// restored once the layout has been saved.
        /// </summary>
        private string _filterStringBackup;

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkViewLayoutAccessor"/> class.
        /// </summary>
        /// <param name="layoutSettings">The layout settings.</param>
        /// <param name="gridControlProvider">The instance of a control provider.</param>
        /// <param name="xmlDocumentHelper">The xml document helper.</param>
        [ImportingConstructor]
        public NetworkViewLayoutAccessor(ILayoutSettings layoutSettings, IGridControlProvider gridControlProvider, IXmlDocumentHelper xmlDocumentHelper)
            : base(layoutSettings, gridControlProvider, xmlDocumentHelper)
        {
            Name = "NetworkViewLayoutAccessor";
            LayoutSettings = layoutSettings;
            GridControlProvider = gridControlProvider;

            // The default name without its extension is the resource key:
            // "DefaultNetworkViewLayout.config" becomes "DefaultNetworkViewLayout".
            DefaultSettingName = "DefaultNetworkViewLayout.config";
            LayoutSettingValue = layoutSettings.NetworkViewLayoutSetting;
            // With no stored layout, the OEM resource supplies the starting layout. If that is
            // empty too, RestoreLayout does nothing.
            if (string.IsNullOrEmpty(LayoutSettingValue))
            {
                var configFileName = DefaultSettingName.Substring(0, DefaultSettingName.LastIndexOf('.'));
                LayoutSettingValue = OEMResourcesManager.Current.GetString(configFileName);
            }
        }

        /// <summary>
        /// Find the NetworkView grid.
        /// </summary>
        protected override void FindGrid()
        {
            Grid = GridControlProvider.NetworkViewGrid;
        }

        /// <summary>
        /// Clears the filter before saving so the saved layout carries no filter. FinishSaveLayout
        /// must follow to put the filter back.
        /// </summary>
        public override void PrepareSaveLayout()
        {
            if (Grid != null)
            {
                _filterStringBackup = Grid.FilterString;
                Grid.FilterString = String.Empty;
            }
        }

        /// <summary>
        /// Puts back the filter taken by PrepareSaveLayout. If Grid was null then, the backup stays
        /// stale or null.
        /// </summary>
        public override void FinishSaveLayout()
        {
            if (Grid != null)
            {
                Grid.FilterString = _filterStringBackup;
            }
        }

        /// <summary>
        /// Stores the layout setting.
        /// </summary>
        /// <param name="layout">The layout to store.</param>
        protected override void StoreLayoutSetting(string layout)
        {
            LayoutSettings.NetworkViewLayoutSetting = layout;
        }

        /// <summary>
        /// Clears the filter string. Do nothing here.
        /// </summary>
        protected override void ClearFilterString()
        {
        }

        /// <summary>
        /// Restores the layout.
        /// </summary>
        public override void RestoreLayout()
        {
            // An empty value means neither the settings nor the resources held a layout, so the
            // grid keeps its current layout.
            if (!string.IsNullOrEmpty(LayoutSettingValue))
            {
                base.RestoreLayout();
            }
        }
    }
}
