namespace Cynorix.ClrExtension.Common.Messages
{
    using System.Runtime.Serialization;

    /// <summary>
    /// REST data contract for showing hosted UI.
    /// </summary>
    [DataContract]
    public class ShowHostWindowRequest : TransporterRequest
    {
        /// <summary>
        /// Gets or sets the hosted window
        /// </summary>
        [DataMember]
        public HostWindowReference WindowReference { get; set; }
    }
}
