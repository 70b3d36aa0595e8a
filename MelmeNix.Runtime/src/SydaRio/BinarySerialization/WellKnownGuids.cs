using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Fdt;

namespace SydaRio.BinarySerialization
{
    /// <summary>
    /// Maps the communication protocol ids that FDT 1.0 stored to bus categories.
    /// </summary>
    public static class WellKnownGuids
    {
        /// <summary>
        /// The stored id is either a protocol Guid or a protocol name; a name gets a Guid made
        /// from it, so the same name always maps to the same category.
        /// </summary>
        public static WellKnownBusCategory GetBusCategory (string communicationProtocolId, BusCategory.CategoryType categoryType)
        {
            if (communicationProtocolId == null)
            {
                throw new ArgumentNullException ("communicationProtocolId");
            }

            Guid protocolId;
            string name = communicationProtocolId.Trim ();
            if (!Guid.TryParse (name.Trim ('{', '}'), out protocolId))
            {
                using (MD5 md5 = MD5.Create ())
                {
                    protocolId = new Guid (md5.ComputeHash (Encoding.UTF8.GetBytes (name.ToUpperInvariant ())));
                }
            }

            return new WellKnownBusCategory (protocolId, name, categoryType);
        }
    }

    /// <summary>
    /// A bus category found by <see cref="WellKnownGuids"/>.
    /// </summary>
    public sealed class WellKnownBusCategory
    {
        internal WellKnownBusCategory (Guid protocolId, string protocolName, BusCategory.CategoryType categoryType)
        {
            this.ProtocolId = protocolId;
            this.ProtocolName = protocolName;
            this.CategoryType = categoryType;
        }

        public Guid ProtocolId { get; private set; }

        public string ProtocolName { get; private set; }

        public BusCategory.CategoryType CategoryType { get; private set; }

        public BusCategory ToBusCategory ()
        {
            return new BusCategory (this.ProtocolId, this.ProtocolName, this.CategoryType);
        }
    }
}
