/*
 * Exports device identifications from the DTM catalogue to a CSV file the user picks. Execute
 * opens a save dialog that starts in the configured import/export folder and returns without
 * writing when no file name comes back. Otherwise it builds a localized header row and adds one
 * row for each identification of the device types returned by a query with two empty strings.
 * Manufacturer and device type ids pass through ToHexString and names through EscapeCsvField, then
 * the whole text is written as UTF-8.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using CommonServiceLocator;

using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.OnlineHelp;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Actions
{
    /// <summary>
    /// Action to Export Device Ident entries from device catalogue
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CatalogueDeviceIdentExportAction : DeviceAction
    {
        private readonly IOpenDialogService _openDialogService;
        private readonly IUserSettings _userSettings;
        private readonly IDtmCatalogueService _dtmCatalogueService;

        [ImportingConstructor]
        public CatalogueDeviceIdentExportAction(IOpenDialogService openDialogService,
                                                IUserSettings userSettings,
                                                IDtmCatalogueService dtmCatalogueService)
        {
            this._openDialogService = openDialogService;
            this._userSettings = userSettings;
            this._dtmCatalogueService = dtmCatalogueService;
            // Records which user account operation this action stands for.
            this.Operation = UserAccountOperationEnum.ExportCatalogueDeviceIdent;
        }

        #region BaseApplicationAction Members

        public override void Execute(EventArgs e)
        {
            // The stored folder is passed through PathHelper to get the dialog's starting folder.
            string directory = this._userSettings.ImportExportFileDefaultDirectory;

            // Show file dialog and read result.
            DialogParameters parameter = new DialogParameters
            {
                Title = TokenBundle.ResourceManager.GetString("Export_Csv_FileDialogTitle"),
                DefaultExt = TokenBundle.ResourceManager.GetString("Export_Csv_DefaultExtension"),
                Filter = TokenBundle.ResourceManager.GetString("Export_Csv_Filter"),
                InitialDirectory = PathHelper.Instance.GetUserDocumentsFolderForSaveFile(directory),
                ShowHelp = ServiceLocator.Current.GetInstance<IOnlineHelpManager>().IsHelpAvailable,
                HelpTopic = HelpTopic.CatalogDeviceIdentExport.ToString(),
            };

            string fileName = this._openDialogService.GetSaveFileName(parameter);
            // A null or empty name ends the action with no file written.
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            // Write file data.
            StringBuilder csv = new StringBuilder();
            // Header labels come from resources, so the header text follows the UI language; the
            // column order here must match the row format built in the loop below.
            csv.Append(TokenBundle.ResourceManager.GetString("GeneralInfo_DeviceIdentInfo_ProtocolId")).Append(",");
            csv.Append(TokenBundle.ResourceManager.GetString("GeneralInfo_DeviceIdentInfo_ManufactureId")).Append(",");
            csv.Append(TokenBundle.ResourceManager.GetString("GeneralInfo_DeviceIdentInfo_DeviceTypeId")).Append(",");
            csv.Append(TokenBundle.ResourceManager.GetString("GeneralInfo_DeviceIdentInfo_DeviceTypeVersion")).Append(",");
            csv.Append(TokenBundle.ResourceManager.GetString("GeneralInfo_DeviceIdentInfo_DeviceTypeName")).Append(",");
            csv.AppendLine(TokenBundle.ResourceManager.GetString("GeneralInfo_DeviceIdentInfo_VendorName"));

            // Flattens the DeviceIdentifications of every returned device type into one sequence,
            // one CSV row each; a device type with three identifications gives three rows that
            // repeat its version, name and vendor.
            foreach (var identEntery in from q in this._dtmCatalogueService.QueryForDeviceType(string.Empty, string.Empty) from p in q.DeviceIdentifications select p)
            {
                // Values are joined with commas; names are quoted when they hold a comma, quote or line break.
                csv.AppendLine($"{identEntery.ProtocolID},{ToHexString(identEntery.ManufacturerId.ToString())},{ToHexString(identEntery.DeviceTypeId.ToString())},{identEntery.DeviceTypes.Version},{EscapeCsvField(identEntery.DeviceTypes.Name)},{EscapeCsvField(identEntery.DeviceTypes.Vendor.Name)}");
            }

            // WriteAllText replaces any existing file at that path.
            File.WriteAllText(fileName, csv.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Ids are turned into text by the caller and parsed back as int; "255" gives "0x00FF",
        /// "70000" gives "0x11170" because X4 is only a minimum width, text that does not parse
        /// comes back unchanged, and null or empty gives an empty string.
        /// </summary>
        private string ToHexString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            if (int.TryParse(value, out int val))
            {
                return "0x" + val.ToString("X4", CultureInfo.CurrentCulture);
            }

            return value;
        }

        /// <summary>
        /// Quotes a CSV field when it contains a comma, quote or line break; inner quotes are doubled.
        /// </summary>
        private static string EscapeCsvField(string value)
        {
            // Null gives an empty field; A"B becomes "A""B", and Acme, Inc becomes "Acme, Inc".
            if (string.IsNullOrEmpty(value) || value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return value ?? string.Empty;
            }

            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
        #endregion BaseApplicationAction Members
    }
}
