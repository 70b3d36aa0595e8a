namespace MelmeNix.Application.Interfaces
{
    /// <summary>
    /// Tells that an object, such as the frame project, has been disposed.
    /// </summary>
    public delegate void DisposedEventHandler(object sender);
}
