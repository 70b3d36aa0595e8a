/*
 * Sender-only callback raised when an error is acknowledged.
 */
namespace MelmeNix.Application.Services
{
    public delegate void ErrorAcknowledgedEventHandler(object sender);
}
