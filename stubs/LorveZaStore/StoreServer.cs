// Stand-in for the lorveZa store server: a small web API on 127.0.0.1 that serves the endpoints the
// lorveZa.Api client calls and the blob URLs it hands out, keeping accounts, repositories, device
// packages and their blobs in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using lorveZa.Exceptions;
using lorveZa.Model.Acl;
using lorveZa.Model.Device;
using lorveZa.Model.Repository;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LorveZaStore
{
    /// <summary>
    /// The store: accounts log in with a password and get a bearer token; each root repository has
    /// the users who may write to it, public ones are read by everybody; uploads go to blobs through
    /// signed URLs, downloads of vendor packages count against the vendor's licence and need the
    /// vendor's terms accepted.
    /// </summary>
    public class StoreServer : IDisposable
    {
        private const string BlobPathPrefix = "/devicepackages/packages/";
        private const string KeySeparator = "\n";

        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            PreserveReferencesHandling = PreserveReferencesHandling.Objects
        };

        private readonly object _lock = new object();
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string> _passwords = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();
        private readonly List<RepositoryFolderItem> _rootFolders = new List<RepositoryFolderItem>();
        private readonly Dictionary<Guid, HashSet<string>> _writers = new Dictionary<Guid, HashSet<string>>();
        private readonly Dictionary<string, Blob> _blobs = new Dictionary<string, Blob>();
        private readonly Dictionary<Guid, Guid> _entriesByRequest = new Dictionary<Guid, Guid>();
        private readonly HashSet<string> _acceptedTerms = new HashSet<string>();
        private readonly Dictionary<string, ThirdPartySetting> _thirdPartySettings = new Dictionary<string, ThirdPartySetting>();
        private Thread _thread;

        public StoreServer(int port)
        {
            Url = "http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture);
            _listener.Prefixes.Add(Url + "/");
        }

        public string Url { get; private set; }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true, Name = "lorveZa store" };
            _thread.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        public void AddAccount(string user, string password)
        {
            lock (_lock)
            {
                _passwords[user] = password;
            }
        }

        /// <summary>
        /// A private repository that only its owner reads and writes.
        /// </summary>
        public Guid AddRepository(string name, string owner)
        {
            var folder = RepositoryFolderItem.Create(name, null);
            folder.Id = Guid.NewGuid();
            folder.CreationTime = DateTime.UtcNow;
            AddRootFolder(folder, owner);
            return folder.Id;
        }

        /// <summary>
        /// A public vendor repository that the vendor's account writes to; downloads from it are
        /// limited by the vendor's licence and need its terms accepted.
        /// </summary>
        public Guid AddVendorRepository(string name, string vendorUser, string terms, long availableDownloads)
        {
            var vendor = new VendorRepository
            {
                Id = Guid.NewGuid(),
                Name = name,
                IsVendorItem = true,
                IsPubliclyVisible = true,
                CreationTime = DateTime.UtcNow,
                VendorGTC = terms,
                GTCUpdateTime = DateTime.UtcNow,
                VendorLicense = new VendorLicense { Id = Guid.NewGuid(), AvailableDownloads = availableDownloads }
            };
            AddRootFolder(vendor, vendorUser);
            return vendor.Id;
        }

        public long CurrentDownloads(Guid vendorRepositoryId)
        {
            lock (_lock)
            {
                return ((VendorRepository)FindFolder(vendorRepositoryId)).CurrentDownloads;
            }
        }

        private void AddRootFolder(RepositoryFolderItem folder, string writer)
        {
            lock (_lock)
            {
                _rootFolders.Add(folder);
                _writers[folder.Id] = new HashSet<string> { writer };
            }
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(state => Handle((HttpListenerContext)state)) { IsBackground = true }.Start(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath;
                if (path.StartsWith(BlobPathPrefix, StringComparison.Ordinal))
                {
                    HandleBlob(context, Uri.UnescapeDataString(path.Substring(BlobPathPrefix.Length)));
                    return;
                }
                if (path == "/api/Account/Token")
                {
                    Token(context);
                    return;
                }
                string user = Authorize(context.Request);
                if (user == null)
                {
                    ReplyJson(context, 401, new { Message = "Authorization has been denied for this request." });
                    return;
                }
                lock (_lock)
                {
                    HandleApi(context, path, user);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    ReplyJson(context, 500, new { Message = ex.Message });
                }
                catch (ObjectDisposedException)
                {
                    // The reply was already sent or the client has gone.
                }
            }
        }

        private void HandleApi(HttpListenerContext context, string path, string user)
        {
            switch (path)
            {
                case "/api/Account/TestAuthorization":
                    ReplyJson(context, 200, "Authorized");
                    return;
                case "/api/Repository/RepositoryItems":
                    ReplyJson(context, 200, _rootFolders.Where(folder => CanRead(folder, user)).Select(folder => CopyFor(folder, user)).ToList());
                    return;
                case "/api/Repository/AllWriteRepositoryItems":
                    ReplyJson(context, 200, _rootFolders.Where(folder => CanWrite(folder, user)).Select(folder => CopyFor(folder, user)).ToList());
                    return;
                case "/api/DevicePackage/All":
                    ReplyJson(context, 200, ReadableEntries(user).Select(entry => CopyFor(entry, user)).ToList());
                    return;
                case "/api/DevicePackage/GetRepositoryEntryItemsByRepositories":
                    var query = context.Request.QueryString;
                    var repositoryIds = query.AllKeys.Where(key => key != null && key.StartsWith("repositoryIds", StringComparison.Ordinal)).Select(key => new Guid(query[key])).ToList();
                    ReplyJson(context, 200, ReadableEntries(user).Where(entry => entry.ParentId.HasValue && repositoryIds.Contains(entry.ParentId.Value)).Select(entry => CopyFor(entry, user)).ToList());
                    return;
                case "/api/DevicePackage/Upload":
                    Upload(context, ReadJson(context.Request), user);
                    return;
                case "/api/DevicePackage/AddToRepository":
                    AddToRepository(context, ReadJson(context.Request), user);
                    return;
                case "/api/DevicePackage/DeleteRepositoryEntryItem":
                    DeleteRepositoryEntryItem(context, ReadJson(context.Request), user);
                    return;
                case "/api/DevicePackage/DeleteBlobFile":
                    DeleteBlobFile(context, ReadJson(context.Request), user);
                    return;
                case "/api/DevicePackage/Download":
                    Download(context, ReadJson(context.Request), user);
                    return;
                case "/api/Repository/IsGTCAccepted":
                    ReplyJson(context, 200, _acceptedTerms.Contains(TermsKey(user, ReadJson(context.Request).Value<string>("VendorRepositoryId"))));
                    return;
                case "/api/Repository/AcceptGTC":
                    AcceptTerms(context, ReadJson(context.Request), user);
                    return;
                case "/api/Repository/VendorGTC":
                    var vendor = FindFolder(new Guid(ReadJson(context.Request).Value<string>("VendorRepositoryId"))) as VendorRepository;
                    ReplyJson(context, vendor == null ? 404 : 200, vendor == null ? null : vendor.VendorGTC);
                    return;
                case "/api/ThirdPartyApplication/GetThirdPartyApplicationInfo":
                    ThirdPartySetting setting;
                    _thirdPartySettings.TryGetValue(user + KeySeparator + context.Request.QueryString["Id"], out setting);
                    ReplyJson(context, 200, setting);
                    return;
                case "/api/ThirdPartyApplication/UpdateThirdPartyApplicationInfo":
                    var parameters = ReadJson(context.Request);
                    var applicationName = parameters.Value<string>("ApplicationNameInfo");
                    _thirdPartySettings[user + KeySeparator + applicationName] = new ThirdPartySetting
                    {
                        Id = Guid.NewGuid(),
                        UserId = user,
                        ApplicationName = applicationName,
                        Settings = parameters.Value<string>("SettingsInfo"),
                        UpdateTime = DateTime.UtcNow
                    };
                    ReplyJson(context, 200, true);
                    return;
                default:
                    ReplyJson(context, 404, new { Message = "No HTTP resource was found that matches the request URI." });
                    return;
            }
        }

        private void Token(HttpListenerContext context)
        {
            var form = HttpUtility.ParseQueryString(ReadBody(context.Request));
            string user = form["username"];
            string password = form["password"] ?? form["Password"];
            string expectedPassword;
            lock (_lock)
            {
                if (form["grant_type"] != "password" || user == null || !_passwords.TryGetValue(user, out expectedPassword) || expectedPassword != password)
                {
                    ReplyJson(context, 400, new Dictionary<string, string> { { "error", "invalid_grant" }, { "error_description", "The user name or password is incorrect." } });
                    return;
                }
                string token = NewSignature();
                _tokens[token] = user;
                ReplyJson(context, 200, new Dictionary<string, string>
                {
                    { "access_token", token },
                    { "token_type", "bearer" },
                    { "userName", user },
                    { ".issued", DateTime.UtcNow.ToString("R") },
                    { ".expires", DateTime.UtcNow.AddDays(1).ToString("R") }
                });
            }
        }

        private string Authorize(HttpListenerRequest request)
        {
            string authorization = request.Headers["Authorization"];
            if (authorization == null || !authorization.StartsWith("Bearer ", StringComparison.Ordinal))
            {
                return null;
            }
            lock (_lock)
            {
                string user;
                return _tokens.TryGetValue(authorization.Substring("Bearer ".Length), out user) ? user : null;
            }
        }

        private void Upload(HttpListenerContext context, JObject parameters, string user)
        {
            var folder = FindFolder(new Guid(parameters.Value<string>("RepositoryId")));
            if (folder == null || !CanWrite(folder, user))
            {
                ReplyJson(context, 403, new { Message = "The repository is not writable for this account." });
                return;
            }
            string blobFileName = Guid.NewGuid().ToString("D") + "/" + parameters.Value<string>("FileName");
            var blob = new Blob { Signature = NewSignature(), Uploader = user };
            _blobs[blobFileName] = blob;
            ReplyJson(context, 200, new Dictionary<string, string> { { "BlobStorageSAS", BlobUrl(blobFileName, blob) }, { "BlobFileName", blobFileName } });
        }

        private void AddToRepository(HttpListenerContext context, JObject parameters, string user)
        {
            var folder = FindFolder(new Guid(parameters.Value<string>("RepositoryId")));
            string blobFileName = parameters.Value<string>("BlobFileName");
            Blob blob;
            if (folder == null || !CanWrite(folder, user) || !_blobs.TryGetValue(blobFileName, out blob) || blob.Content == null || blob.Uploader != user)
            {
                ReplyJson(context, 400, new { Message = "The device package was not uploaded to this repository." });
                return;
            }
            var devicePackage = parameters["DevicePackage"].ToObject<DevicePackage>(JsonSerializer.Create(JsonSettings));
            var entry = AddEntry(folder, devicePackage, parameters.Value<string>("DevicePackageName"), blobFileName);
            _entriesByRequest[new Guid(parameters.Value<string>("RequestId"))] = entry.Id;
            ReplyJson(context, 200, entry.Id);
        }

        private void DeleteRepositoryEntryItem(HttpListenerContext context, JObject parameters, string user)
        {
            Guid entryId;
            if (_entriesByRequest.TryGetValue(new Guid(parameters.Value<string>("RequestId")), out entryId))
            {
                var entry = (RepositoryEntryItem)FindItem(_rootFolders, entryId);
                var folder = FindFolder(entry.ParentId.Value);
                if (CanWrite(folder, user))
                {
                    folder.Children.Remove(entry);
                    _blobs.Remove(entry.BlobStorageFileName);
                }
            }
            ReplyJson(context, 200, true);
        }

        private void DeleteBlobFile(HttpListenerContext context, JObject parameters, string user)
        {
            string blobFileName = parameters.Value<string>("BlobFileName");
            Blob blob;
            if (_blobs.TryGetValue(blobFileName, out blob) && blob.Uploader == user)
            {
                _blobs.Remove(blobFileName);
            }
            ReplyJson(context, 200, true);
        }

        private void Download(HttpListenerContext context, JObject parameters, string user)
        {
            var entry = ReadableEntries(user).FirstOrDefault(item => item.Id == new Guid(parameters.Value<string>("Id")));
            if (entry == null)
            {
                ReplyJson(context, 404, new { Message = "The device package does not exist." });
                return;
            }
            var vendor = RootOf(entry) as VendorRepository;
            if (vendor != null && !CanWrite(vendor, user))
            {
                if (!_acceptedTerms.Contains(TermsKey(user, vendor.Id.ToString("D"))))
                {
                    ReplyJson(context, 400, new { Message = "The terms of the vendor repository are not accepted." });
                    return;
                }
                if (vendor.VendorLicense != null && vendor.CurrentDownloads >= vendor.VendorLicense.AvailableDownloads)
                {
                    ReplyJson(context, 400, new Dictionary<string, string>
                    {
                        { "ErrorCode", ErrorCodes.DownloadLimitExceeded.ToString(CultureInfo.InvariantCulture) },
                        { "Message", "The download limit of the vendor repository is reached." }
                    });
                    return;
                }
                vendor.CurrentDownloads++;
                vendor.TotalDownLoads++;
            }
            ReplyJson(context, 200, new Dictionary<string, string> { { "BlobStorageSAS", BlobUrl(entry.BlobStorageFileName, _blobs[entry.BlobStorageFileName]) } });
        }

        private void AcceptTerms(HttpListenerContext context, JObject parameters, string user)
        {
            string vendorId = parameters.Value<string>("VendorRepositoryId");
            if (!(FindFolder(new Guid(vendorId)) is VendorRepository))
            {
                ReplyJson(context, 404, new { Message = "The vendor repository does not exist." });
                return;
            }
            _acceptedTerms.Add(TermsKey(user, vendorId));
            ReplyJson(context, 200, true);
        }

        /// <summary>
        /// Blob requests as the storage client library sends them: blocks and a block list (or the
        /// whole blob) put, properties read with HEAD, content read in ranges, delete.
        /// </summary>
        private void HandleBlob(HttpListenerContext context, string blobFileName)
        {
            var request = context.Request;
            var response = context.Response;
            Blob blob;
            lock (_lock)
            {
                _blobs.TryGetValue(blobFileName, out blob);
            }
            // The sig query value is only compared with the random string kept for the blob. Azure
            // Storage instead computes sig as an HMAC-SHA256 over the other SAS fields with the
            // account key, and checks expiry and permissions. Here the sv, sr and sp values that
            // BlobUrl writes into the URL are fixed and never read back.
            if (blob == null || request.QueryString["sig"] != blob.Signature)
            {
                ReplyBlobError(context, blob == null ? 404 : 403, blob == null ? "BlobNotFound" : "AuthenticationFailed");
                return;
            }
            string comp = request.QueryString["comp"];
            lock (blob)
            {
                // Any PUT whose comp is neither block nor blocklist is treated as a whole-blob put
                // and replaces the content with the body. In Azure Storage, comp=metadata or
                // comp=properties only changes those settings, and a Put Blob without
                // x-ms-blob-type is refused; neither is the case here. Likewise, any GET serves
                // the content whatever its comp, where Azure answers comp=blocklist with the list
                // of blocks.
                switch (request.HttpMethod)
                {
                    case "PUT":
                        if (comp == "block")
                        {
                            blob.Blocks[request.QueryString["blockid"]] = ReadBytes(request);
                        }
                        else if (comp == "blocklist")
                        {
                            var content = new MemoryStream();
                            // Azure Storage's block list has Committed, Uncommitted and Latest
                            // elements that say where each block ID is looked up. The stub ignores
                            // the element name and looks every text up among the uploaded blocks.
                            // An ID never put throws KeyNotFoundException and ends as a 500 from
                            // Handle, where Azure answers with an InvalidBlockList error.
                            foreach (var block in XDocument.Load(new MemoryStream(ReadBytes(request))).Root.Elements())
                            {
                                byte[] bytes = blob.Blocks[block.Value];
                                content.Write(bytes, 0, bytes.Length);
                            }
                            // Azure Storage discards only the uncommitted blocks on commit, and a
                            // later block list may name committed ones again. The stub keeps no
                            // blocks at all, so every commit must send all of its blocks anew.
                            blob.Blocks.Clear();
                            blob.Content = content.ToArray();
                        }
                        else
                        {
                            blob.Content = ReadBytes(request);
                        }
                        // A block put also moves ETag and Last-Modified, and its 201 reply carries
                        // them. In Azure Storage, Put Block leaves the blob's properties unchanged
                        // until the block list is committed.
                        blob.ETag = NewETag();
                        blob.LastModified = DateTime.UtcNow;
                        AddBlobHeaders(response, blob);
                        response.StatusCode = 201;
                        response.ContentLength64 = 0;
                        response.Close();
                        return;
                    case "DELETE":
                        lock (_lock)
                        {
                            _blobs.Remove(blobFileName);
                        }
                        response.StatusCode = 202;
                        response.Close();
                        return;
                }
                if (blob.Content == null)
                {
                    ReplyBlobError(context, 404, "BlobNotFound");
                    return;
                }
                AddBlobHeaders(response, blob);
                // No content type is stored from the upload, so every read answers
                // application/octet-stream. Azure Storage returns the content type set when the
                // blob was written, and uses this value only as the default.
                response.ContentType = "application/octet-stream";
                if (request.HttpMethod == "HEAD")
                {
                    response.StatusCode = 200;
                    response.ContentLength64 = blob.Content.Length;
                    response.Close();
                    return;
                }
                long first = 0;
                long last = blob.Content.Length - 1;
                string range = request.Headers["x-ms-range"] ?? request.Headers["Range"];
                if (range != null && range.StartsWith("bytes=", StringComparison.Ordinal))
                {
                    string[] bounds = range.Substring("bytes=".Length).Split('-');
                    // A start offset at or past the end is not refused with the 416 InvalidRange
                    // that Azure Storage gives. For a 10-byte blob, bytes=10- goes out as an empty
                    // 206 with Content-Range bytes 10-9/10, while bytes=11- makes the write throw
                    // and ends in Handle's catch.
                    first = long.Parse(bounds[0], CultureInfo.InvariantCulture);
                    if (bounds.Length > 1 && bounds[1].Length > 0)
                    {
                        last = Math.Min(last, long.Parse(bounds[1], CultureInfo.InvariantCulture));
                    }
                    response.StatusCode = 206;
                    response.AddHeader("Content-Range", string.Format(CultureInfo.InvariantCulture, "bytes {0}-{1}/{2}", first, last, blob.Content.Length));
                }
                else
                {
                    response.StatusCode = 200;
                }
                int length = (int)Math.Max(0, last - first + 1);
                response.ContentLength64 = length;
                response.OutputStream.Write(blob.Content, (int)first, length);
                response.Close();
            }
        }

        private static void AddBlobHeaders(HttpListenerResponse response, Blob blob)
        {
            response.AddHeader("ETag", blob.ETag);
            response.AddHeader("Last-Modified", blob.LastModified.ToString("R"));
            response.AddHeader("x-ms-blob-type", "BlockBlob");
            // The service version is fixed, whatever x-ms-version the request sent, whereas Azure
            // Storage reports the version it used for the request.
            response.AddHeader("x-ms-version", "2018-03-28");
            response.AddHeader("x-ms-request-id", Guid.NewGuid().ToString("D"));
        }

        private static void ReplyBlobError(HttpListenerContext context, int status, string errorCode)
        {
            byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><Error><Code>" + errorCode + "</Code><Message>" + errorCode + "</Message></Error>");
            context.Response.StatusCode = status;
            context.Response.AddHeader("x-ms-error-code", errorCode);
            context.Response.ContentType = "application/xml";
            if (context.Request.HttpMethod == "HEAD")
            {
                context.Response.Close();
                return;
            }
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string BlobUrl(string blobFileName, Blob blob)
        {
            return Url + BlobPathPrefix + string.Join("/", blobFileName.Split('/').Select(Uri.EscapeDataString))
                + "?sv=2018-03-28&sr=b&sp=rw&sig=" + Uri.EscapeDataString(blob.Signature);
        }

        private RepositoryEntryItem AddEntry(RepositoryFolderItem folder, DevicePackage devicePackage, string name, string blobFileName)
        {
            var entry = new RepositoryEntryItem
            {
                Id = Guid.NewGuid(),
                Name = name,
                ParentId = folder.Id,
                IsVendorItem = folder.IsVendorItem,
                IsPubliclyVisible = folder.IsPubliclyVisible,
                CreationTime = DateTime.UtcNow,
                DevicePackage = devicePackage,
                BlobStorageFileName = blobFileName
            };
            folder.Children.Add(entry);
            return entry;
        }

        private IEnumerable<RepositoryEntryItem> ReadableEntries(string user)
        {
            return _rootFolders.Where(folder => CanRead(folder, user)).SelectMany(AllItems).OfType<RepositoryEntryItem>();
        }

        private static IEnumerable<RepositoryBaseItem> AllItems(RepositoryBaseItem item)
        {
            yield return item;
            var folder = item as RepositoryFolderItem;
            if (folder == null || folder.Children == null)
            {
                yield break;
            }
            foreach (var descendant in folder.Children.SelectMany(AllItems))
            {
                yield return descendant;
            }
        }

        private RepositoryFolderItem RootOf(RepositoryBaseItem item)
        {
            return _rootFolders.First(root => AllItems(root).Contains(item));
        }

        private bool CanRead(RepositoryFolderItem root, string user)
        {
            return root.IsPubliclyVisible || CanWrite(root, user);
        }

        private bool CanWrite(RepositoryFolderItem folder, string user)
        {
            return _writers[RootOf(folder).Id].Contains(user);
        }

        private RepositoryFolderItem FindFolder(Guid id)
        {
            return FindItem(_rootFolders, id) as RepositoryFolderItem;
        }

        private static RepositoryBaseItem FindItem(IEnumerable<RepositoryFolderItem> roots, Guid id)
        {
            return roots.SelectMany(AllItems).FirstOrDefault(item => item.Id == id);
        }

        /// <summary>
        /// A copy of the item as the account sees it, with its right on it.
        /// </summary>
        private T CopyFor<T>(T item, string user) where T : RepositoryBaseItem
        {
            var copy = JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(item, typeof(T), JsonSettings), JsonSettings);
            bool canWrite = CanWrite(RootOf(item), user);
            foreach (var copiedItem in AllItems(copy))
            {
                copiedItem.UserRight = canWrite ? UserRight.Read | UserRight.Write : UserRight.Read;
            }
            return copy;
        }

        private static string TermsKey(string user, string vendorRepositoryId)
        {
            return user + KeySeparator + new Guid(vendorRepositoryId).ToString("D");
        }

        private static string NewSignature()
        {
            return Convert.ToBase64String(Guid.NewGuid().ToByteArray().Concat(Guid.NewGuid().ToByteArray()).ToArray());
        }

        private static string NewETag()
        {
            return "\"0x" + DateTime.UtcNow.Ticks.ToString("X", CultureInfo.InvariantCulture) + Guid.NewGuid().ToString("N").Substring(0, 4) + "\"";
        }

        private static JObject ReadJson(HttpListenerRequest request)
        {
            return JObject.Parse(ReadBody(request));
        }

        private static string ReadBody(HttpListenerRequest request)
        {
            return Encoding.UTF8.GetString(ReadBytes(request));
        }

        /// <summary>
        /// The request body, unpacked when the client sent it compressed.
        /// </summary>
        private static byte[] ReadBytes(HttpListenerRequest request)
        {
            Stream body = request.InputStream;
            string encoding = request.Headers["Content-Encoding"];
            if (string.Equals(encoding, "gzip", StringComparison.OrdinalIgnoreCase))
            {
                body = new GZipStream(body, CompressionMode.Decompress);
            }
            else if (string.Equals(encoding, "deflate", StringComparison.OrdinalIgnoreCase))
            {
                body = new DeflateStream(body, CompressionMode.Decompress);
            }
            using (var buffer = new MemoryStream())
            {
                body.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        private static void ReplyJson(HttpListenerContext context, int status, object value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, JsonSettings));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private class Blob
        {
            public string Signature;
            public string Uploader;
            public byte[] Content;
            public string ETag;
            public DateTime LastModified;
            public readonly Dictionary<string, byte[]> Blocks = new Dictionary<string, byte[]>();
        }
    }
}
