namespace Cynorix.ClrExtension.Common.Messages
{
    using System.Runtime.Serialization;

    /// <summary>
    /// REST data contract for closing the hosted UI.
    /// </summary>
    [DataContract]
    public class CloseDtmUserInterfaceResponse : TransporterResponse
    {
    }
}
