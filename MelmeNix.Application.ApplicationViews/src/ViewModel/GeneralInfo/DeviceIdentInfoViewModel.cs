/*
 * Holds device identification values for display. ManufactureId and DeviceTypeId render decimal
 * integer text as "0x" plus at least four uppercase hex digits, so "255" gives "0x00FF" and
 * "70000" gives "0x11170". Text that is not an integer is returned as stored, and null or empty
 * gives an empty string.
 */
using System.Globalization;
using Cinch;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.ApplicationViews.ViewModel.GeneralInfo
{
    public class DeviceIdentInfoViewModel : ViewModelBase
    {
        private string _manufactureId;
        private string _deviceTypeId;

        public string ProtocolId { get; set; }

        public string ManufactureId
        {
            get
            {
                if (string.IsNullOrEmpty(_manufactureId))
                {
                    return string.Empty;
                }

                int result;

                // A negative value is shown in two's complement, so "-1" gives "0xFFFFFFFF".
                if (int.TryParse(_manufactureId, out result))
                {
                    return "0x" + result.ToString("X4", CultureInfo.CurrentCulture);
                }

                return _manufactureId;
            }
            set { _manufactureId = value; }
        }

        public string DeviceTypeId
        {
            get
            {
                if (string.IsNullOrEmpty(_deviceTypeId))
                {
                    return string.Empty;
                }

                int result;

                if (int.TryParse(_deviceTypeId, out result))
                {
                    return "0x" + result.ToString("X4", CultureInfo.CurrentCulture);
                }

                return _deviceTypeId;
            }
            set { _deviceTypeId = value; }
        }

        public string DeviceTypeVersion { get; set; }

        public string DeviceTypeName { get; set; }

        public string VendorName { get; set; }
    }
}
