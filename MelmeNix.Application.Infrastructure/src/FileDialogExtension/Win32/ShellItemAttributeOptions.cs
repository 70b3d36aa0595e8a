/*
 * Numeric options for shell item attributes; AppCompat equals Mask, the And and Or bits combined.
 */
namespace MelmeNix.Application.Infrastructure.FileDialogExtension.Win32
{
    internal enum ShellItemAttributeOptions
    {
        And         = 0x00000001,
        Or          = 0x00000002,
        AppCompat   = 0x00000003,
        Mask        = 0x00000003,
        AllItems    = 0x00004000
    }
}
