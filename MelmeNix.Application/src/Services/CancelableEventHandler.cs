/*
 * Callback whose CancelEventArgs lets a subscriber set Cancel for the raiser to read afterwards.
 */
namespace MelmeNix.Application.Services
{
    using System.ComponentModel;

    public delegate void CancelableEventHandler(object sender, CancelEventArgs args);
}
