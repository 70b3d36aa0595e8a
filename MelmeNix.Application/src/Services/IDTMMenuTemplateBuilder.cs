/*
 * Supplies the DTM menu template as a string.
 */
namespace MelmeNix.Application.Services
{
    public interface IDTMMenuTemplateBuilder
    {
        string DTMMenuTemplate { get; }
    }
}
