namespace Cynorix.ClrExtension.Common.Messages
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Base REST data contract of the requests sent to the CLR extension host.
    /// </summary>
    [DataContract]
    public abstract class TransporterRequest
    {
    }
}
