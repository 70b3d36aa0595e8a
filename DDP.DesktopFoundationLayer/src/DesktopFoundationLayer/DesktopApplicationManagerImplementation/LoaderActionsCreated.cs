namespace Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation
{
    /// <summary>
    /// This is the delegate for the <see cref="DesktopApplicationImpl.LoaderActionsCreated">
    /// LoaderActionsCreated</see> event of the <see cref="DesktopApplicationImpl"/> class
    /// </summary>
    /// <param name="application">a reference to the desktop application</param>
    public delegate void LoaderActionsCreatedDelegate(object application);
}
