/*
 * Single Run method for an HTML export.
 */
namespace MelmeNix.Application.Services
{
    public interface IHtmlExportAction
    {
        void Run();
    }
}
