/*
 * Single Update call for the catalogue; it returns no result.
 */
namespace MelmeNix.Application.Services
{
    public interface ICatalogueUpdateService
    {
        void Update();
    }
}
