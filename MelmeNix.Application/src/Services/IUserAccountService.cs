/*
 * Declares the user account contract: the current user, a validity check for an operation given
 * either as an enum value or by name, two-way conversion between a user role and its string form,
 * whether a role needs a password, and verifying and restoring account data. The operation enum
 * below lists the operations such a check can be asked about.
 */
using MelmeNix.Runtime;

namespace MelmeNix.Application.Services {
    public interface IUserAccountService {
        UserInformation CurrentUser { get; }

        bool IsOperationValid(UserAccountOperationEnum operation);

        bool IsOperationValid(string operationName);

        string Convert(UserRoleEnum userRole);

        UserRoleEnum Convert(string userRole);

        bool RequirePassword(UserRoleEnum userRole);

        bool VerifyUserAccountData();
        void RestoreUserAccountData();
    }

    public enum UserAccountOperationEnum {
        Unspecified,
        CreateNewProject,
        OpenProject,
        CloseProject,
        SaveProject,
        SaveProjectAs,
        ImportDTMs,
        ExportDTMs,
        ExportProjectHTML,
        ProjectProperties,
        RecentlyUsedFileList,
        Cut,
        Copy,
        Paste,
        NetworkView,
        DeviceCatalogue,
        ToolBar,
        StatusBar,
        ErrorLogging,
        FDTMonitoring,
        AddDevice,
        DeleteDevice,
        RenameDevice,
        GoOnline,
        GoOffline,
        UploadParameters,
        DownloadParameters,
        OfflineParameters,
        OnlineParameters,
        Compare,
        Configuration,
        Observe,
        AdditionalFunctions,
        ChannelFunctions,
        DeviceImportDTMs,
        DeviceExportDTMs,
        ExportDTMsHTML,
        DeviceProperties,
        ExecuteStaticFunction,
        UpdateCatalogue,
        UserManagement,
        Cascade,
        ReplaceDtm,
        TileHorizontally,
        TileVertically,
        CloseAllWindows,
        Content,
        Index,
        About,
        Support,
        Register,
        CatalogueDeviceIdentExport,
        // The operations the actions and views check; numbered after the ones above.
        SaveAsProject = SaveProjectAs,
        /// <summary>
        /// Save equals SaveProject (4) and SaveAs equals SaveProjectAs (5), so these names are
        /// aliases of existing values, not new operations.
        /// </summary>
        Save = SaveProject,
        SaveAs = SaveProjectAs,
        /// <summary>
        /// The explicit start is needed because an unnumbered member after SaveAs (5) would take 6
        /// and collide with ImportDTMs; counting from Unspecified at 0, CatalogueDeviceIdentExport
        /// is 51, so this is 52, DtmImport is 53, and so on up to PdfReport at 80.
        /// </summary>
        UserAccessingProjectInfo = CatalogueDeviceIdentExport + 1,
        DtmImport,
        DtmRename,
        MakeOnlineChanges,
        DTMOnlineOffline,
        Online,
        OpenDTM,
        ExportCatalogueDeviceIdent,
        Offline,
        EditAndExport,
        DtmRemove,
        DtmReplace,
        DeviceImport,
        Download,
        CutCopy,
        ExportImportTopology,
        ReadonlyBoth,
        ScanNetwork,
        CutNetwork,
        PasteNetwork,
        UploadAllDevices,
        DownloadHardware,
        OnlineOperation,
        DownloadAllDevices,
        ProjectScanNetwork,
        Scan,
        DTMConnect,
        ExportHTML,
        PdfReport
    }
}
