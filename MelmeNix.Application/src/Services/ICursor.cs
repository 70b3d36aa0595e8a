/*
 * Gets or sets the WPF cursor used for the application.
 */
namespace MelmeNix.Application.Services
{
    using System.Windows.Input;

    public interface ICursor
    {
        Cursor ApplicationCursor { get; set; }
    }
}
