namespace Cynorix.ClrExtension.Common.Messages
{
    using System.Runtime.Serialization;

    /// <summary>
    /// REST data contract for closing hosted UI.
    /// </summary>
    [DataContract]
    public class CloseDtmUserInterfaceRequest : TransporterRequest
    {
        /// <summary>
        /// Gets or sets the reference to the window to close
        /// </summary>
        [DataMember]
        public HostWindowReference WindowReference { get; set; }
    }
}
