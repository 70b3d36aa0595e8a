using Fdt.Dtm.Network;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// A device an FDT 1.2 scan found, with the catalogue identification it matches.
    /// </summary>
    public class MatchingDeviceResultFdt1 : MatchingDeviceResult
    {
        public MatchingDeviceResultFdt1 (IScanIdentificationInfo identificationFromScanning, IDeviceIdentificationEntry identificationFromCatalog)
        {
            this.IdentificationFromScanning = identificationFromScanning;
            this.IdentificationFromCatalog = identificationFromCatalog;
        }

        public IScanIdentificationInfo IdentificationFromScanning { get; private set; }

        public IDeviceIdentificationEntry IdentificationFromCatalog { get; private set; }
    }
}
