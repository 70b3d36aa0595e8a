namespace Cynorix.ClrExtension
{
    /// <summary>
    /// Callback delegate declaration for handling reqeusts to close a HostWindow.
    /// </summary>
    /// <param name="hostWindowReference">The <see cref="HostWindowReference"/> /></param>
    public delegate void HostWindowCloseRequest(HostWindowReference hostWindowReference);
}
