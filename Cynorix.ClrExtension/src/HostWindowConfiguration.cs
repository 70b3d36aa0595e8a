namespace Cynorix.ClrExtension
{
    using System;
    using System.Runtime.Serialization;

    using Fdt.Dtm.Functions;

    /// <summary>
    /// FDT data contract for holding host window configuration.
    /// </summary>
    [DataContract]
    public class HostWindowConfiguration
    {
        /// <summary>
        /// Gets or sets the SystemGUILabel that this window represents
        /// </summary>
        [DataMember(IsRequired = true)]
        public string SystemGuiLabel { get; set; }

        /// <summary>
        /// Gets or sets the ui function that should be hosted
        /// </summary>
        [DataMember(IsRequired = true)]
        public UiFunction UiFunction { get; set; }

        /// <summary>
        /// Gets or sets the DTM system tag
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid DtmSystemTag { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this window should be modal (true) or non-modal (false)
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsModal { get; set; }
    }
}
