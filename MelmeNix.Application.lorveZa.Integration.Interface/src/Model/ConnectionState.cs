/*
 * Lists the states a store connection can report, from connecting and synchronizing to session
 * established and failure.
 */
namespace MelmeNix.Application.lorveZa.Integration.Interface.Model
{
    public enum ConnectionState
    {
        Unknown,
        Connecting,
        DownloadingInfos,
        Synchronized,
        Error,
        Unconnected,
        Connected,
        SessionEstablished,
        ConnectionFailed
    }
}
