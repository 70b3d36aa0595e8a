using Fdt.Dtm;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// An installed FDT 2 DTM: the class and assembly the frame loads it from.
    /// </summary>
    public interface IDtmInfoEntryFdt2 : IDtmInfoEntry
    {
        DynamicClassReference DtmRefFdt2 { get; }
    }
}
