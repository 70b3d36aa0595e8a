/*
 * Lets a content control be told that it has been selected.
 */
namespace MelmeNix.Application.Infrastructure
{
    public interface IContentControlSelected
    {
        void ControlSelected();
    }
}
