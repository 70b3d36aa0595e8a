namespace Cynorix.ClrExtension.Common.Messages
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Base REST data contract of the responses the CLR extension host sends back.
    /// </summary>
    [DataContract]
    public abstract class TransporterResponse
    {
    }
}
