/*
 * Pulls data out of UI event arguments: a catalogue item from a row double-click and an element
 * from a mouse event.
 */
using Cinch;
using System.Windows;

namespace MelmeNix.Application.Infrastructure
{
    public interface IEventDataExtractor
    {
        object GetDeviceCatalogueByRowDoubleClick(object eventArgs);

        FrameworkElement GetMouseOriginalSource(EventToCommandArgs parameter);
    }
}
