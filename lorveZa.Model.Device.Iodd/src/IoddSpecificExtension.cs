/*
 * An empty TechnologySpecificExtension subclass marked as a data contract, adding no members of
 * its own.
 */
using System.Runtime.Serialization;

namespace lorveZa.Model.Device.Iodd
{
    [DataContract]
    public class IoddSpecificExtension : TechnologySpecificExtension
    {
        public IoddSpecificExtension()
        {
        }
    }
}
