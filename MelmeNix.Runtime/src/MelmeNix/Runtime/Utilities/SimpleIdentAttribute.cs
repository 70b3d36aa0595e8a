namespace MelmeNix.Runtime.Utilities
{
    /// <summary>
    /// An identification value of a scanned device with its data type (e.g. "string").
    /// </summary>
    public class SimpleIdentAttribute : IdentAttribute
    {
        public SimpleIdentAttribute (string value, string dataType)
            : base (null, value)
        {
            this.DataType = dataType;
        }

        public string DataType { get; private set; }

        /// <summary>
        /// The protocol's name for a device specific identification value; null for the standard ones.
        /// </summary>
        public string ProtocolSpecificName { get; protected set; }
    }
}
