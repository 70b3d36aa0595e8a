namespace MelmeNix.Application.HTMLExport
{
    #region Using Directives

    using MelmeNix.Application.FoundationObjects;
    using MelmeNix.Application.HTMLExport.Resources;

    #endregion

    /// <summary>
    /// This class wraps the HTMLExport Token resources in an easy-to-
    /// access container.
    /// </summary>
    internal class PrintResourceBundle
    {
        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string PageFooter = "Print_Text_PageFooter";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string ProjectFile = "Print_Text_ProjectFile";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string Parent = "Print_Text_Parent";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string BusAddress = "Print_Text_BusAddress";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string DeviceTypeInfo = "Print_Text_DeviceTypeInfo";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string Tag = "Print_Text_TagName";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string Name = "Print_Text_DeviceName";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string Vendor = "Print_Text_DeviceVendor";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string Version = "Print_Text_DeviceVersion";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string Category = "Print_Text_DeviceCategory";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string Classification = "Print_Text_DeviceClassification";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string Protocols = "Print_Text_DeviceProtocols";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string Channel = "Print_Text_DeviceChannel";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string Address = "Print_Text_DeviceAddress";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string State = "Print_Text_DeviceState";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string SystemTag = "Print_Text_DeviceSystemTag";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string DtmInfo = "Print_Text_DtmInfo";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string FDTVersion = "Print_Text_DtmInfoFdtVersion";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string DtmName = "Print_Text_DtmInfoName";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string DtmVendor = "Print_Text_DtmInfoVendor";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string DtmVersion = "Print_Text_DtmInfoVersion";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string DtmProgId = "Print_Text_DtmInfoProgId";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string DtmDllPath = "Print_Text_DtmInfoDllFilePath";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string DeviceNotes = "Print_Text_DeviceNotes";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string NoDeviceNotes = "Print_Text_NoDeviceNotes";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string UserDefinedName = "Print_Text_UserDefinedName";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string Description = "Print_Text_DeviceNote";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string XMLGeneration = "Print_Text_XmlGeneration";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string HtmlGeneration = "Print_Text_HtmlGeneration";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string DeviceSettings = "Print_Text_DeviceSettings";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string ClickHere = "Print_Text_ClickHere";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string ProjectOverview = "Print_Text_ProjectOverview";
        
        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string Overview = "Print_Text_Overview";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string DescriptorException = "Print_Text_InitializationError";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string ProjectReportFilePrefix = "Print_Text_ProjectReportFilePrefix";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string UnnamedProject = "Print_Text_UnnamedProject";

        /// <summary>
        /// universal string resource key constant
        /// </summary>
        internal const string DocumentationRelativePath = "Print_Text_DocumentationRelativePath";
        
        /// <summary>
        /// Gets the strongly typed resource manager for the Print resources.
        /// </summary>
        internal static StandardResourceManager Resources
        {
            // All lookups go through the shared token resource manager, so texts follow its
            // culture.
            get { return TokenBundle.ResourceManager; }
        }
    }
}
