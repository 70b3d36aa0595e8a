using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using lorveZa.Api;
using lorveZa.Api.Exceptions;
using lorveZa.Exceptions;
using lorveZa.Model.Repository;
using Xunit;

namespace LorveZa.Tests
{
    /// <summary>
    /// The session against a small store on 127.0.0.1 that answers the token, authorization and one job endpoint.
    /// </summary>
    public class SessionTests : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _url;
        private string _authorization;

        public SessionTests()
        {
            _url = "http://127.0.0.1:" + FreePort();
            _listener.Prefixes.Add(_url + "/");
            _listener.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        [Fact]
        public async Task LogsInAndReadsRepositoryTree()
        {
            Serve("/api/Repository/RepositoryItems", 200, "[{\"Id\":\"" + Guid.Empty + "\",\"Name\":\"Vendor\",\"Children\":[{\"$type\":\"lorveZa.Model.Repository.RepositoryEntryItem, lorveZa.Model.Repository\",\"Name\":\"Sensor\",\"BlobStorageFileName\":\"sensor.zip\"}]}]");
            var session = new Session(new SessionProperties("user", "secret", _url));

            await session.CheckConnection();
            List<RepositoryFolderItem> items = await session.GetRepositoryItems();

            Assert.Equal("Bearer token-1", _authorization);
            Assert.Equal("Vendor", items.Single().Name);
            Assert.Equal("sensor.zip", ((RepositoryEntryItem)items.Single().Children.Single()).BlobStorageFileName);
        }

        [Fact]
        public async Task DownloadRefusalBecomesTheServersException()
        {
            Serve("/api/DevicePackage/Download", 400, "{\"ErrorCode\":\"" + ErrorCodes.DownloadLimitExceeded + "\",\"Message\":\"limit reached\"}");
            var session = new Session(new SessionProperties("user", "secret", _url));
            await session.CheckConnection();

            var exception = await Assert.ThrowsAsync<DownloadLimitExceededException>(() => session.DownloadDevicePackage(new RepositoryEntryItem(), Path.GetTempPath(), progress => { }, () => false));
            Assert.Equal("limit reached", exception.Message);
        }

        [Fact]
        public async Task UnreachableServerCannotConnect()
        {
            var session = new Session(new SessionProperties("user", "secret", "http://127.0.0.1:" + FreePort()));

            await Assert.ThrowsAsync<CannotConnectException>(() => session.CheckConnection());
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Answers requests until the listener closes; the job's reply is sent gzip-compressed, as the client accepts it.
        /// </summary>
        private void Serve(string jobPath, int jobStatus, string jobReply)
        {
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await _listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    string path = context.Request.Url.AbsolutePath;
                    if (path == "/api/Account/Token")
                    {
                        Reply(context, 200, "{\"access_token\":\"token-1\",\".expires\":\"never\"}", false);
                    }
                    else if (path == "/api/Account/TestAuthorization")
                    {
                        Reply(context, 200, string.Empty, false);
                    }
                    else if (path == jobPath)
                    {
                        _authorization = context.Request.Headers["Authorization"];
                        Reply(context, jobStatus, jobReply, true);
                    }
                    else
                    {
                        Reply(context, 404, string.Empty, false);
                    }
                }
            });
        }

        private static void Reply(HttpListenerContext context, int status, string body, bool compressed)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            if (compressed)
            {
                var buffer = new MemoryStream();
                using (var gzip = new GZipStream(buffer, CompressionMode.Compress))
                {
                    gzip.Write(bytes, 0, bytes.Length);
                }
                bytes = buffer.ToArray();
                context.Response.AddHeader("Content-Encoding", "gzip");
            }
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
