namespace MelmeNix.Runtime
{
    /// <summary>
    /// A device's bus address as FDT 1.2 hands it: one string.
    /// </summary>
    public class Fdt1BusAddress
    {
        public Fdt1BusAddress (string busAddressString)
        {
            this.BusAddressString = busAddressString;
        }

        public string BusAddressString { get; private set; }
    }
}
