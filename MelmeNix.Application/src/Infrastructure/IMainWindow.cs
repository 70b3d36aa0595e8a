/*
 * Exposes the main Window, its Win32 handle, and a way to own child windows.
 */
using System.Windows;
using System.Windows.Forms;

namespace MelmeNix.Application.Infrastructure
{
    public interface IMainWindow : IWin32Window
    {
        Window Window { get; }
        void SetAsOwnerOf(Window childWindow);
    }
}
