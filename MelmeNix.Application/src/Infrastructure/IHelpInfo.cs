namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// A help document that a driver offers for its device.
    /// </summary>
    public interface IHelpInfo
    {
    }
}
