/*
 * Exposes a single call that shows the documents list menu item.
 */
namespace MelmeNix.Application.Infrastructure
{
    public interface IDocumentsListMenuItemBuilder
    {
        void ShowDocumentsListMenuItem();
    }
}
