using Fdt.Dtm;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// An installed FDT 2 DTM: where its class is deployed.
    /// </summary>
    public interface IDtmInfoEntryFdt2 : IDtmInfoEntry
    {
        DynamicClassReference DtmRefFdt2 { get; }
    }
}
