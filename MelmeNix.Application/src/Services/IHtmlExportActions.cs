/*
 * Two HTML export actions; the second is named for exporting everything.
 */
namespace MelmeNix.Application.Services
{
    public interface IHtmlExportActions
    {
        IAction HtmlExport { get; }

        IAction HtmlExportEverything { get; }
    }
}
