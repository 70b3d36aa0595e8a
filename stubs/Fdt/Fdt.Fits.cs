// Stand-in for the FDT standard's web user interface (FITS) types (namespace Fdt.Fits), written from the repo's callers.
using System;
using System.Collections.Generic;
using System.IO;

namespace Fdt.Fits
{
    public enum WebTraceLevel
    {
    }

    /// <summary>
    /// Trace sink a web user interface writes to.
    /// </summary>
    public interface IWebTrace
    {
        void Trace(WebTraceLevel level, string context, string message, string error);

        bool IsTraceLevelEnabled(WebTraceLevel level);
    }

    /// <summary>
    /// A request a web user interface sends to its DTM.
    /// </summary>
    public class FdtFitsRequest
    {
    }

    /// <summary>
    /// The answer of a DTM to a web user interface request.
    /// </summary>
    public class FdtFitsResponse
    {
    }

    /// <summary>
    /// Messaging between a DTM's web user interface and the DTM.
    /// </summary>
    public interface IDtmWebUiMessaging
    {
        void Init(string wssUrl, string systemTag, int functionId, string invokeId);

        void SendMessagesAsync(FdtFitsRequest request, Action<FdtFitsResponse> responseCallback);

        void CancelSendMessagesAsync(string requestId, Action<string, bool> cancelCallback);

        void Terminate(string invokeId);
    }

    /// <summary>
    /// A web user interface function of a DTM.
    /// </summary>
    public interface IDtmWebUiFunction
    {
        /// <summary>
        /// Connects the web user interface to its DTM's messaging and trace.
        /// </summary>
        void Connect(IDtmWebUiMessaging uiMessaging, IWebTrace webTrace);
    }

    /// <summary>
    /// Options the frame offers a web user interface.
    /// </summary>
    public interface IDtmWebUiOptions
    {
    }

    /// <summary>
    /// Notifications the frame shows for a web user interface.
    /// </summary>
    public interface IUserNotification
    {
    }

    /// <summary>
    /// Maps file names to MIME types for the files of a web user interface package.
    /// </summary>
    public static class MimeTypeMap
    {
        private static readonly Dictionary<string, string> Mappings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".htm", "text/html" },
            { ".html", "text/html" },
            { ".js", "application/javascript" },
            { ".map", "application/json" },
            { ".json", "application/json" },
            { ".css", "text/css" },
            { ".txt", "text/plain" },
            { ".xml", "application/xml" },
            { ".svg", "image/svg+xml" },
            { ".png", "image/png" },
            { ".jpg", "image/jpeg" },
            { ".jpeg", "image/jpeg" },
            { ".gif", "image/gif" },
            { ".ico", "image/x-icon" },
            { ".woff", "font/woff" },
            { ".woff2", "font/woff2" },
            { ".ttf", "font/ttf" }
        };

        public static string GetMimeType(string fileName)
        {
            string mimeType;
            return Mappings.TryGetValue(Path.GetExtension(fileName) ?? string.Empty, out mimeType) ? mimeType : "application/octet-stream";
        }
    }
}
