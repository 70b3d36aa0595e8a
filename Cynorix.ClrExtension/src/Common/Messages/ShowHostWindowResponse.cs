namespace Cynorix.ClrExtension.Common.Messages
{
    using System.Runtime.Serialization;

    /// <summary>
    /// REST data contract for showing the hosted UI.
    /// </summary>
    [DataContract]
    public class ShowHostWindowResponse : TransporterResponse
    {
        /// <summary>
        /// Gets or sets the reference to the native window
        /// </summary>
        [DataMember(IsRequired = false)]
        public long? WindowHandle { get; set; }
    }
}
