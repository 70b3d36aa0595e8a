namespace Cynorix.ClrExtension.Common.Messages
{
    using System.Runtime.Serialization;

    /// <summary>
    /// REST data contract for creating a hosted UI.
    /// </summary>
    [DataContract]
    public class CreateHostWindowResponse : TransporterResponse
    {
        /// <summary>
        /// Gets or sets the window reference
        /// </summary>
        [DataMember]
        public HostWindowReference WindowReference { get; set; }
    }
}
