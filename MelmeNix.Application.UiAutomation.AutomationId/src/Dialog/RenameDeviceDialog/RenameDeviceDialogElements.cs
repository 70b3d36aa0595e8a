/*
 * Holds the UI Automation ID string for the rename device dialog's name text field.
 */
namespace MelmeNix.Application.UiAutomation.AutomationId.Dialog.RenameDeviceDialog
{
    public static class RenameDeviceDialogElements
    {
        /// <summary>
        /// Unlike DialogElements.RenameDeviceDialog, this ID has no CommonAid.PrefixId prepended.
        /// </summary>
        public static readonly string DeviceNameText = "DeviceNameText";
    }
}
