/*
 * Formats a project size, passed as an untyped object, into a display string.
 */
namespace MelmeNix.Application.ApplicationViews.ServiceInterface
{
    public interface IProjectSizeFormatProvider
    {
        string GetFormattedProjectSize(object value);
    }
}
