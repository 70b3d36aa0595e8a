/*
 * Exposes the texts for export, clipboard copy and paste, and topology copy as static properties.
 * Each getter calls ResourceManager.GetString on every read, with a key equal to the property's
 * own name, so the text follows the current UI culture at the time of the read and is null when
 * the key is absent.
 */
namespace MelmeNix.Application.Resources
{
    /// <summary>
    /// The texts that the actions read by their key name, looked up through ResourceManager.
    /// </summary>
    public partial class TokenBundle
    {
        /// <summary>
        /// The key is a separate string literal, so renaming a property leaves its lookup key
        /// unchanged.
        /// </summary>
        public static string Export_Text_ProgressTitle => ResourceManager.GetString("Export_Text_ProgressTitle");

        public static string Export_Text_FileDialogTitle => ResourceManager.GetString("Export_Text_FileDialogTitle");

        public static string Export_Text_DefaultExtension => ResourceManager.GetString("Export_Text_DefaultExtension");

        public static string Export_Text_Filter => ResourceManager.GetString("Export_Text_Filter");

        public static string Export_Text_Cancel => ResourceManager.GetString("Export_Text_Cancel");

        public static string Export_Text_ReplaceFile => ResourceManager.GetString("Export_Text_ReplaceFile");

        /// <summary>
        /// The error texts follow the same pattern as the plain texts above.
        /// </summary>
        public static string Export_Error_OnlineDTMs => ResourceManager.GetString("Export_Error_OnlineDTMs");

        public static string Export_Error_CantOpenForWriteAccess => ResourceManager.GetString("Export_Error_CantOpenForWriteAccess");

        public static string Export_Error_CantSaveToDisk => ResourceManager.GetString("Export_Error_CantSaveToDisk");

        public static string Export_Error_DTMNotStarted => ResourceManager.GetString("Export_Error_DTMNotStarted");

        public static string Copy_Error_CantCopyToClipboard => ResourceManager.GetString("Copy_Error_CantCopyToClipboard");

        public static string Paste_Error_CantPasteFromClipboard => ResourceManager.GetString("Paste_Error_CantPasteFromClipboard");

        public static string CopyTopology_Text_Title => ResourceManager.GetString("CopyTopology_Text_Title");

        public static string CopyTopology_Text_ProgressMessage => ResourceManager.GetString("CopyTopology_Text_ProgressMessage");

        public static string CopyTopology_Text_FinalProgressMessage => ResourceManager.GetString("CopyTopology_Text_FinalProgressMessage");
    }
}
