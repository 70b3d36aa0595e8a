/*
 * Base for per-view-mode layout settings that keep seven layout strings in memory and persist them
 * as one XML file. Derived classes supply the Mode, the file name and a default for each string.
 * ReadDefaultLayoutSettings(key, file) lets them draw a default from OEM resources or an embedded
 * resource. Loading first sets every default, then overwrites from the saved file. Saving writes
 * all seven values under a Layouts root in the WindowLayouts folder.
 */
namespace MelmeNix.Application.Infrastructure.Settings
{
    using System;
    using SensorStudio2.Interfaces.ViewMode;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using FoundationObjects.Service;
    using MelmeNix.Application.Infrastructure.Service;
    using MelmeNix.Application.PersistencyControl;
    using Utility;

    public abstract class CustomizedLayoutSettings : ICustomizedLayoutSetting
    {
        /// <summary>
        /// Used only to look up default layout strings by key; the storage folder comes from
        /// OEMResourcesManager.Setting instead.
        /// </summary>
        private readonly IOEMResources _oemResources;

        public abstract ViewModes Mode
        {
            get;
        }

        public abstract string GetDefaultWindowsLayoutSetting();
        public abstract string GetDefaultNetworkViewLayoutSetting();
        public abstract string GetDefaultCatalogViewLayoutSetting();
        public abstract string GetDefaultMonitorViewLayoutSetting();
        public abstract string GetDefaultErrorLogViewLayoutSetting();
        public abstract string GetDefaultQuickAccessBarSetting();
        public abstract string GetDefaultRibbonBarSetting();

        public virtual string WindowsLayoutSetting { get; set; }
        public virtual string NetworkViewLayoutSetting { get; set; }
        public virtual string CatalogViewLayoutSetting { get; set; }
        public virtual string MonitorViewLayoutSetting { get; set; }
        public virtual string ErrorLogViewLayoutSetting { get; set; }

        public virtual string QuickAccessBarSetting { get; set; }
        public virtual string RibbonBarSetting { get; set; }

        protected abstract string LayoutFileName
        {
            get;
        }

        /// <summary>
        /// Recomputed on each read from WindowLayoutsPath and the derived class's LayoutFileName.
        /// </summary>
        protected string LayoutFilePath
        {
            get
            {
                return Path.Combine(WindowLayoutsPath, LayoutFileName);
            }
        }

        protected string WindowLayoutsPath
        {
            get
            {
                return PathHelper.Instance.GetAppDataPath(Infrastructure.Service.OEMResourcesManager.Setting.ApplicationFolderUnderUserPublic, "WindowLayouts");
            }
        }

        public CustomizedLayoutSettings(IOEMResources oemResources)
        {
            _oemResources = oemResources;
        }

        public void LoadLayoutSettings()
        {
            LoadCustomizedLayoutSettings();
        }

        public virtual void SaveLayoutSettings()
        {
            // XmlDocument.Save does not create missing folders, so the WindowLayouts folder is
            // made before writing.
            if (!Directory.Exists(WindowLayoutsPath))
            {
                Directory.CreateDirectory(WindowLayoutsPath);
            }
            SaveCustomizedLayoutSettings();            
        }

        /// <summary>
        /// The per-mode defaults are set first, so a missing folder or file leaves every property
        /// at its default.
        /// </summary>
        protected virtual void LoadCustomizedLayoutSettings()
        {
            ReadDefaultLayoutSettings();

            if (Directory.Exists(WindowLayoutsPath) && File.Exists(LayoutFilePath))
            {
                try
                {
                    var xmlDocument = new XmlDocument();
                    // Load throws on a file that is not well-formed XML; the catch below logs it
                    // and the defaults remain.
                    xmlDocument.Load(LayoutFilePath);

                    var root = xmlDocument.DocumentElement;

                    // InnerXml keeps each layout as markup, matching how Save writes it. A missing
                    // element makes SelectSingleNode return null and InnerXml throw, so values
                    // read before it keep the file's content and later ones keep defaults. For
                    // example, a file lacking RibbonBarSetting sets WindowsLayoutSetting and
                    // QuickAccessBarSetting from the file and leaves the other five at their
                    // defaults.
                    WindowsLayoutSetting = root.SelectSingleNode("WindowsLayoutSetting").InnerXml;
                    QuickAccessBarSetting = root.SelectSingleNode("QuickAccessBarSetting").InnerXml;
                    RibbonBarSetting = root.SelectSingleNode("RibbonBarSetting").InnerXml;

                    CatalogViewLayoutSetting = root.SelectSingleNode("CatalogViewLayoutSetting").InnerXml;
                    ErrorLogViewLayoutSetting = root.SelectSingleNode("ErrorLogViewLayoutSetting").InnerXml;
                    MonitorViewLayoutSetting = root.SelectSingleNode("MonitorViewLayoutSetting").InnerXml;                    
                    NetworkViewLayoutSetting = root.SelectSingleNode("NetworkViewLayoutSetting").InnerXml;                    
                }
                catch (Exception)
                {
                    // A failure is only logged, naming the folder rather than the file; the caller
                    // sees no exception.
                    Log4NetService.Instance.LogError(this, string.Format(CultureInfo.InvariantCulture, "{0} contains incorrect format of layouts.", WindowLayoutsPath));
                }
            }
        }

        private void ReadDefaultLayoutSettings()
        {
            WindowsLayoutSetting = GetDefaultWindowsLayoutSetting();
            QuickAccessBarSetting = GetDefaultQuickAccessBarSetting();
            RibbonBarSetting = GetDefaultRibbonBarSetting();

            CatalogViewLayoutSetting = GetDefaultCatalogViewLayoutSetting();
            ErrorLogViewLayoutSetting = GetDefaultErrorLogViewLayoutSetting();
            MonitorViewLayoutSetting = GetDefaultMonitorViewLayoutSetting();
            NetworkViewLayoutSetting = GetDefaultNetworkViewLayoutSetting();

        }

        protected string ReadDefaultLayoutSettings(string defaultLayoutKey, string defaultLayoutFile)
        {
            // A non-empty OEM resource string for the key takes priority; a null or empty one
            // falls back to the embedded resource named by defaultLayoutFile.
            var defaultLayout = _oemResources.GetString(defaultLayoutKey);

            if (string.IsNullOrEmpty(defaultLayout))
            {
                return EmbeddedResourceReader.GetEmbeddedResourceAsString(defaultLayoutFile);
            }

            return defaultLayout;
        }

        private void SaveCustomizedLayoutSettings()
        {
            var xmlDocument = new XmlDocument();
            // Element names written here must match those selected in
            // LoadCustomizedLayoutSettings, or a saved file would load back partly as defaults.
            var root = xmlDocument.CreateElement("Layouts");
            xmlDocument.AppendChild(root);

            root.AppendChild(CreateLayoutSettingNode(xmlDocument, "WindowsLayoutSetting", WindowsLayoutSetting));
            root.AppendChild(CreateLayoutSettingNode(xmlDocument, "QuickAccessBarSetting", QuickAccessBarSetting));
            root.AppendChild(CreateLayoutSettingNode(xmlDocument, "RibbonBarSetting", RibbonBarSetting));
            root.AppendChild(CreateLayoutSettingNode(xmlDocument, "CatalogViewLayoutSetting", CatalogViewLayoutSetting));
            root.AppendChild(CreateLayoutSettingNode(xmlDocument, "ErrorLogViewLayoutSetting", ErrorLogViewLayoutSetting));
            root.AppendChild(CreateLayoutSettingNode(xmlDocument, "MonitorViewLayoutSetting", MonitorViewLayoutSetting));
            root.AppendChild(CreateLayoutSettingNode(xmlDocument, "NetworkViewLayoutSetting", NetworkViewLayoutSetting));
            xmlDocument.Save(LayoutFilePath);
        }

        private XmlNode CreateLayoutSettingNode(XmlDocument xmlDocument, string elementName, string innerXml)
        {
            var node = xmlDocument.CreateElement(elementName);
            // Setting InnerXml parses the string as markup, so a value that is not a well-formed
            // XML fragment throws XmlException and the file is not written.
            node.InnerXml = innerXml;

            return node;
        }
    }
}
