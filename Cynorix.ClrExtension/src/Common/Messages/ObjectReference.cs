namespace Cynorix.ClrExtension.Common.Messages
{
    using System.Runtime.Serialization;

    /// <summary>
    /// REST data contract referring to an object on the other side of the process boundary.
    /// </summary>
    [DataContract]
    public class ObjectReference
    {
    }
}
