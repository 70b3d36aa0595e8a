namespace Cynorix.ClrExtension.Common.Messages
{
    using System.Runtime.Serialization;

    /// <summary>
    /// REST data contract for creating a hosted UI.
    /// </summary>
    [DataContract]
    public class CreateHostWindowRequest : TransporterRequest
    {
        /// <summary>
        /// Gets or sets the host window configuration
        /// </summary>
        [DataMember]
        public HostWindowConfiguration WindowConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the close request handler
        /// </summary>
        [DataMember]
        public ObjectReference CloseRequestHandler { get; set; }

        /// <summary>
        /// Gets or sets the UI status function
        /// </summary>
        [DataMember]
        public ObjectReference DtmUiFunction { get; set; }

        /// <summary>
        /// Gets or sets the UI status
        /// </summary>
        [DataMember]
        public ObjectReference UiStatus { get; set; }
    }
}
