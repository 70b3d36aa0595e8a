namespace MelmeNix.Application.ApplicationDialogs.Service
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Globalization;

    using MelmeNix.Application.lorveZa.Integration.Interface;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Runtime;

    [Export(typeof(IDtmDeviceTypeArranger))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DtmDeviceTypeArranger : IDtmDeviceTypeArranger
    {
        /// <summary>
        /// Used from lorveZa Device Service upload device types the get dtm, hw
        /// and sw upload files reference mapping.
        /// </summary>
        /// <param name="deviceTypes">List with device types</param>
        /// <returns>dictionary keyed from dtm identifier and value a list device types.</returns>
        public Dictionary<string, ICollection<IDtmInfo>> GetDtmToDeviceTypeMapping(
            ICollection<IDtmInfo> deviceTypes)
        {
            // Groups device types whose DTM produces the same identifier; an empty input yields an
            // empty dictionary.
            var deviceTypeToDtmsMapping =
                new Dictionary<string, ICollection<IDtmInfo>>();

            foreach (var deviceType in deviceTypes)
            {
                // Each device type must carry a TypeInfoEntry with a DTM, or this throws.
                string key = this.GetDtmIdentifier(deviceType.TypeInfoEntry.DTM);

                if (deviceTypeToDtmsMapping.ContainsKey(key))
                {
                    deviceTypeToDtmsMapping[key].Add(deviceType);
                }
                else
                {
                    deviceTypeToDtmsMapping.Add(key, 
                        new Collection<IDtmInfo>
                        {
                            deviceType
                        });
                }
            }

            return deviceTypeToDtmsMapping;
        }

        /// <summary>
        /// Returns the key of the dtm id, device tool type and version number on the DtmInfoEntry.
        /// This key is used to group devices to its underlying dtms.
        /// </summary>
        /// <param name="dtmInfoEntry">Dtm info entry with attributes of the selected dtm</param>
        /// <returns>Key of this dtm</returns>
        public string GetDtmIdentifier(IDtmInfoEntry dtmInfoEntry)
        {
            // Only FDT1 entries have a ProgId; for others that part of the key stays empty.
            var dtm1 = dtmInfoEntry as IDtmInfoEntryFdt1;

            string progId = null;

            if (dtm1 != null)
            {
                progId = dtm1.ProgId?.Trim();
            }

            // Key is "type#progid#version" upper-cased invariantly, so case and surrounding spaces
            // in ProgId and version do not split groups, e.g. "T1#Prog.X#1.0 " and "T1#PROG.X#1.0"
            // both give "T1#PROG.X#1.0". A null Version throws.
            return
                string.Format(
                CultureInfo.InvariantCulture,
                "{0}#{1}#{2}", 
                dtmInfoEntry.DtmTypeId, 
                progId ?? string.Empty, 
                dtmInfoEntry.Version.Trim())
                .ToUpper(CultureInfo.InvariantCulture);
        }
    }
}
