namespace Cynorix.ClrExtension
{
    using System;
    using System.Runtime.Serialization;

    using Fdt;

    /// <summary>
    /// FDT data contract for referencing a host window instance.
    /// </summary>
    [DataContract]
    public class HostWindowReference : FdtDatatype<HostWindowReference>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HostWindowReference"/> class.
        /// </summary>
        public HostWindowReference()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HostWindowReference"/> class.
        /// </summary>
        /// <param name="reference">
        /// Reference to the host window instance.
        /// </param>
        public HostWindowReference(Guid reference)
        {
            // The Guid is the only data member, so it alone identifies the window across the
            // process boundary. The reference returned in CreateHostWindowResponse is the one that
            // show and close requests must send back.
            this.Reference = reference;
        }

        /// <summary>
        /// Gets or sets the host window reference id
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid Reference { get; set; }
    }
}
