namespace MelmeNix.Application.Services
{
    /// <summary>
    /// The events of the HTML export; it reports progress only.
    /// </summary>
    public class HtmlExportServiceEvents : BaseEvents
    {
    }
}
