namespace Callalor.DDP.ConfigurationManagement
{
    using Callalor.DDP.XmlDoc;

    /// <summary>
    /// Retrieves the property name and location from the configXmlDoc argument
    /// </summary>
    internal class PropertyLocation
    {
        private readonly string _propertyName = string.Empty;
        private readonly FileLocations _propertyLocation;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyLocation" /> class.
        /// </summary>
        /// <param name="info">The Xml element representing the property in a configuration file..</param>
        public PropertyLocation(Xml info)
        {
            // The name and location are read once at construction and cannot change.
            this._propertyName = info.GetAttrValue("name");
            this._propertyLocation = GetPropertyLocation(info.GetAttrValue("location"));
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <value>The string name of the property held.</value>
        public string Name
        {
            get
            {
                return this._propertyName;
            }
        }

        /// <summary>
        /// Gets the property location.
        /// </summary>
        /// <value>The property location.</value>
        /// <remarks>The file location the property is downloaded.</remarks>
        public FileLocations Location
        {
            get
            {
                return this._propertyLocation;
            }
        }

        private static FileLocations GetPropertyLocation(string location)
        {
            // Matching is exact and case-sensitive; any other text, including a missing attribute,
            // gives FileLocations.Empty.
            switch (location)
            {
                case "DDPDesktopInstallationSpecific":
                    return FileLocations.DDPDesktopInstallationSpecific;

                case "DDPWindowsUserDesktopInstallationSpecific":
                    return FileLocations.DDPWindowsUserDesktopInstallationSpecific;

                case "DDPUserDesktopInstallationSpecific":
                    return FileLocations.DDPUserDesktopInstallationSpecific;

                default:
                    return FileLocations.Empty;
            }
        }
    }
}
