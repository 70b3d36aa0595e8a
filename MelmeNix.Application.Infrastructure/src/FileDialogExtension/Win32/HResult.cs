namespace MelmeNix.Application.Infrastructure.FileDialogExtension.Win32
{
    /// <summary>
    /// The COM result codes the file dialogs see.
    /// </summary>
    internal enum HResult
    {
        Ok = 0x0000,
        False = 0x0001,
        InvalidArguments = unchecked((int)0x80070057),
        OutOfMemory = unchecked((int)0x8007000E),
        NoInterface = unchecked((int)0x80004002),
        Fail = unchecked((int)0x80004005),
        ElementNotFound = unchecked((int)0x80070490),
        Canceled = unchecked((int)0x800704C7)
    }
}
