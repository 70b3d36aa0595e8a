/*
 * Maps a DtmCategory value to a name string.
 */
namespace MelmeNix.Application.Services
{
    using Fdt.Dtm;

    public interface ICategoryNameService
    {
        string GetCategoryName(DtmCategory dtmCategory);
    }
}
