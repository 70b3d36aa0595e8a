namespace MelmeNix.Application.Model
{
    /// <summary>
    /// Keys for custom attributes; the values are stored strings, so changing them would orphan
    /// attributes already saved under the old key.
    /// </summary>
    public static class CustomAttributeKeys
    {
        // Define custom attribute names and value types
        public const string SortingOrderInfoAttribute = "FCA_SortingOrderInfoAttribute";  // string as sorting information

        /// <summary>
        /// The attribute value holds XML with device identification parameters.
        /// </summary>
        public const string DeviceFdtXmlAttribute = "FCA_DeviceFdtXmlAttribute";  // XML contain device identification parameters
    }
}
