/*
 * Two error log callbacks: one carries the DTM list item and a message, the other carries
 * parameter, source and message strings.
 */
namespace MelmeNix.Application.Services
{
    using MelmeNix.Runtime;

    public delegate void DTMErrorLogEventHandler(
        object sender,
        IDTMListItem dtmInfo,
        string message);

    public delegate void ErrorLogEventHandler(
        object sender,
        string logParameter,
        string logSource,
        string message);
}
