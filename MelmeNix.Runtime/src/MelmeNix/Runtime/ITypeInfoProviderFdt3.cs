namespace MelmeNix.Runtime
{
    /// <summary>
    /// The device type of an FDT 3 DTM.
    /// </summary>
    public interface ITypeInfoProviderFdt3 : ITypeInfoProvider
    {
        Fdt.Dtm.TypeInfo Fdt3TypeInfo { get; }
    }
}
