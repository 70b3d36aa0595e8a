/*
 * Single Run method for the catalogue device ident export.
 */
namespace MelmeNix.Application.Services
{
    public interface ICatalogueDeviceIdentExportAction
    {
        void Run();
    }
}
