/*
 * Abstract base for per-technology data attached to a device type, keyed by a Guid.
 */
namespace lorveZa.Model.Device
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;

    [DataContract]
    public abstract class TechnologySpecificExtension
    {
        public System.Guid Id { get; set; }
    }
}
