/*
 * Client session for a lorveZa web API that logs in with user and password, keeps the bearer
 * token, and wraps repository, device package, third-party setting and GTC calls. A caller first
 * calls CheckConnection(), which fetches the token. Each later call builds a fresh HttpClient from
 * that token, tests authorization, then makes its request. Connection failures surface as
 * CannotConnectException and request failures mostly as InvokeMethodException. Device package
 * upload and download stream files through Azure blob storage in fixed blocks, using addresses the
 * server returns. They report progress through callbacks and poll a cancel delegate between
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using lorveZa.Api.Exceptions;
using lorveZa.Model.Acl;
using lorveZa.Model.Device;
using lorveZa.Model.Repository;
using lorveZa.Exceptions;
using Microsoft.AspNet.WebApi.MessageHandlers.Compression.Interfaces;
using Microsoft.WindowsAzure.Storage.Blob;
using Newtonsoft.Json;
using Microsoft.AspNet.WebApi.MessageHandlers.Compression.Compressors;
using Microsoft.AspNet.WebApi.MessageHandlers.Compression;

namespace lorveZa.Api {
    /// <summary>
    /// Nothing is pooled: every public call creates and disposes its own HttpClient, so the only
    /// state kept between calls is _token and Properties.
    /// </summary>
    public class Session : IDisposable {
        /// <summary>
        /// Set only by Connect and cleared by a failed Connect or a failed authorization test;
        /// while null, ConfigureHttpClient returns null and every call except CheckConnection()
        /// fails with CannotConnectException.
        /// </summary>
        TokenContainer _token;
        /// <summary>
        /// Buffer length in bytes for each read/write step of blob upload and download; progress is
        /// reported once per block.
        /// </summary>
        private const int BlockSize = 512000;
        public Session(SessionProperties properties){
            Properties = properties;
        }
        /// <summary>
        /// Only logs in when no token is held. If a token exists, nothing is sent, so an expired
        /// token is noticed later, when another call's authorization test fails and clears it.
        /// </summary>
        public async Task CheckConnection() {
            if(_token == null) {
                try {
                    await Connect();
                } catch(Exception ex) {
                    throw new CannotConnectException("Cannot Connect",ex);
                }
                // After a fresh login, the new token is tested against the authorization endpoint
                // so a rejected login fails here rather than on the first real call.
                using(var client = ConfigureHttpClient()) {
                    try {
                        await CheckConnection(client);
                    } catch(Exception ex) {
                        throw new CannotConnectException("Cannot Connect",ex);
                    }
                }
            }
        }
        /// <summary>
        /// Same two-stage pattern as the other readers: authorization test failures become
        /// CannotConnectException, and any failure of the GET or its deserialization becomes
        /// InvokeMethodException.
        /// </summary>
        public async Task<List<RepositoryFolderItem>> GetRepositoryItems() {
            using(var client = ConfigureHttpClient()) {
                try {
                    await CheckConnection(client);
                } catch(Exception ex) {
                    throw new CannotConnectException("Cannot Connect",ex);
                }
                try {
                    return await Get<List<RepositoryFolderItem>>(client, "/api/Repository/RepositoryItems");
                } catch(Exception ex) {
                    throw new InvokeMethodException("Failed to invoke the method.",ex);
                }
            }
        }
        public async Task<List<RepositoryFolderItem>> GetWriteableRepositoryFoldersAsync() {
            using(var client = ConfigureHttpClient()) {

                try {
                    await CheckConnection(client);
                } catch(Exception ex) {
                    throw new CannotConnectException("Cannot Connect",ex);
                }
                try {
                    return await Get<List<RepositoryFolderItem>>(client, "/api/Repository/AllWriteRepositoryItems");
                } catch(Exception ex) {
                    throw new InvokeMethodException("Failed to invoke the method.",ex);
                }
            }
        }
        public async Task<List<RepositoryEntryItem>> GetAllRepositoryEntryItems() {
            using(var client = ConfigureHttpClient()) {

                try {
                    await CheckConnection(client);
                } catch(Exception ex) {
                    throw new CannotConnectException("Cannot Connect",ex);
                }
                try {
                    return await Get<List<RepositoryEntryItem>>(client, "/api/DevicePackage/All");
                } catch(Exception ex) {
                    throw new InvokeMethodException("Failed to invoke the method.",ex);
                }
            }
        }
        public async Task<List<RepositoryEntryItem>> GetRepositoryEntryItemsByRepositoryFolderItems(IList<Guid> repositoryFolderItems) {
            using(var client = ConfigureHttpClient()) {

                try {
                    await CheckConnection(client);
                } catch(Exception ex) {
                    throw new CannotConnectException("Cannot Connect",ex);
                }
                try {
                    // A null or empty list returns an empty result without a request, but the
                    // connection test above has already run.
                    if(repositoryFolderItems == null || !repositoryFolderItems.Any()) {
                        return new List<RepositoryEntryItem>();
                    }
                    // A list that holds only Guid.Empty still reaches the server, with no query
                    // string at all, because GetRepositor drops those entries.
                    return await GetRepositor<List<RepositoryEntryItem>>(client, "/api/DevicePackage/GetRepositoryEntryItemsByRepositories", repositoryFolderItems);
                } catch(Exception ex) {
                    throw new InvokeMethodException("Failed to invoke the method.",ex);
                }
            }
        }
        /// <summary>
        /// Returns true only when the package is stored and no cancel was seen. A cancel during the
        /// blob upload or just after it returns false before anything is registered. A cancel after
        /// registration removes the new entry and also returns false.
        /// </summary>
        public async Task<bool> UploadDevicePackage(string devicePackagePath, DevicePackage devicePackage, string fileName, Guid repositoryId, Action<int> onProgress, int progressStartValue, Func<bool> checkCancel) {
            bool result = false;
            // Progress starts at progressStartValue; UploadtoBlobStorage scales the rest of the
            // range to 100.
            onProgress(progressStartValue);
            using(var client = ConfigureHttpClient()) {

                try {
                    await CheckConnection(client);
                } catch(Exception ex) {
                    throw new CannotConnectException("Cannot Connect",ex);
                }
                try {
                    var devicePackageInfo = new FileInfo(devicePackagePath);
                    // The file size is sent with the initial upload request; a missing file throws
                    // here and is wrapped as InvokeMethodException.
                    var devicePackageSize = devicePackageInfo.Length;
                    var response = await InitializeUploadDevicePackage(devicePackage, fileName, repositoryId, client, devicePackageSize);
                    // The reply must be a JSON object with BlobStorageSAS and BlobFileName keys; a
                    // missing key throws and is wrapped below.
                    var responseData = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Content.ReadAsStringAsync().Result);
                    var blobStorageSas = responseData["BlobStorageSAS"];
                    var blobFileName = responseData["BlobFileName"];

                    // An empty SAS address skips the blob transfer, but registration below still
                    // goes ahead with the returned blob file name.
                    if(!string.IsNullOrEmpty(blobStorageSas)) {
                        await UploadtoBlobStorage(devicePackagePath, onProgress, progressStartValue, checkCancel, blobStorageSas, blobFileName, client);
                    }

                    if(checkCancel())
                        return false;

                    // The request id is made here so the same id can name the entry when it has to
                    // be deleted after a late cancel.
                    var requestId = Guid.NewGuid();
                    await AddRepository(devicePackage, repositoryId, client, blobFileName, requestId);

                    // Cancel is checked again after registration because the server has already
                    // added the entry; DeleteUploadedRepository undoes it using the same requestId
                    // and blob name.
                    if(checkCancel()) {
                        await DeleteUploadedRepository(client, requestId, blobFileName);
                        return false;
                    }
                } catch(Exception ex) {
                    throw new InvokeMethodException("Failed to invoke the method.",ex);
                }
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Announces the upload to the server. A non-success status throws HttpRequestException,
        /// and UploadDevicePackage wraps it as InvokeMethodException.
        /// </summary>
        private static async Task<HttpResponseMessage> InitializeUploadDevicePackage(DevicePackage devicePackage, string fileName, Guid repositoryId, HttpClient client, long devicePackageSize) {
            var param = new { DevicePackage = devicePackage, FileName = fileName, RepositoryId = repositoryId, DevicePackageSize = devicePackageSize };
            // With TypeNameHandling.Auto and PreserveReferencesHandling.Objects, Json.NET writes
            // $type where a runtime type differs from the declared one and $id/$ref for repeated
            // objects, so the DevicePackage graph keeps its concrete types.
            var response = await client.PostAsync("/api/DevicePackage/Upload", param, new JsonMediaTypeFormatter() { SerializerSettings = { TypeNameHandling = TypeNameHandling.Auto,PreserveReferencesHandling = PreserveReferencesHandling.Objects} }, "application/json");
            response.EnsureSuccessStatusCode();
            return response;
        }
        private static async Task AddRepository(DevicePackage devicePackage, Guid repositoryId, HttpClient client, string blobFileName, Guid requestId) {
            // The package name is sent both inside the DevicePackage object and as a separate
            // DevicePackageName field.
            var param = new { DevicePackage = devicePackage, DevicePackageName = devicePackage.Name, BlobFileName = blobFileName, RepositoryId = repositoryId, RequestId = requestId};
            var response = await client.PostAsync("/api/DevicePackage/AddToRepository", param,
                    new JsonMediaTypeFormatter() {SerializerSettings = {TypeNameHandling = TypeNameHandling.Auto, PreserveReferencesHandling = PreserveReferencesHandling.Objects}}, "application/json");
            response.EnsureSuccessStatusCode();
        }
        private static async Task DeleteUploadedRepository(HttpClient client, Guid requestId, string blobFileName) {
            var param = new { RequestId=requestId, BlobFileName= blobFileName};
            var response = await client.PostAsync("/api/DevicePackage/DeleteRepositoryEntryItem", param,new JsonMediaTypeFormatter() { SerializerSettings = { TypeNameHandling = TypeNameHandling.Auto ,PreserveReferencesHandling = PreserveReferencesHandling.Objects} }, "application/json");
            response.EnsureSuccessStatusCode();
        }
        /// <summary>
        /// Removes only the blob. It is used when the upload is cancelled before any repository
        /// entry was created.
        /// </summary>
        private static async Task DeleteBlobFile(HttpClient client, string blobFileName) {
            var param = new { BlobFileName = blobFileName };
            var response = await client.PostAsync("/api/DevicePackage/DeleteBlobFile", param,new JsonMediaTypeFormatter() { SerializerSettings = { TypeNameHandling = TypeNameHandling.Auto,PreserveReferencesHandling = PreserveReferencesHandling.Objects} }, "application/json");
            response.EnsureSuccessStatusCode();
        }
        /// <summary>
        /// Streams the local file to the blob address in BlockSize chunks and checks checkCancel
        /// before each chunk. A cancel stops the loop, closes the blob stream and then asks the
        /// server to delete the partial blob.
        /// </summary>
        private static async Task UploadtoBlobStorage(string devicePackagePath, Action<int> onProgress, int progressStartValue, Func<bool> checkCancel, string blobStorageSas, string blobFileName, HttpClient client) {
            var blob = new CloudBlockBlob(new Uri(blobStorageSas));
            var uploadCancel = false;
            using(var fileStream = new FileStream(devicePackagePath, FileMode.Open, FileAccess.Read)) {
                // The blob write stream is closed explicitly after the loop, including on cancel,
                // before the delete request is sent.
                Stream blobStream = blob.OpenWrite();
                var buffer = new byte[BlockSize];
                long totalUploadSize = 0;
                // An empty file never enters the loop, so no progress beyond the start value is
                // reported and an empty blob is written.
                while(fileStream.Position != fileStream.Length && uploadCancel == false) {
                    uploadCancel = checkCancel();
                    if(!uploadCancel) {
                        var uploadedSize = fileStream.Read(buffer, 0, buffer.Length);
                        blobStream.Write(buffer, 0, uploadedSize);
                        totalUploadSize += uploadedSize;
                        // Maps bytes sent onto the range from progressStartValue to 100. For
                        // example, with start 20 and a 1,024,000-byte file, the first 512,000-byte
                        // block gives 512000/1024000*80+20 = 60, and the second gives 100.
                        var rate = ((double)totalUploadSize / fileStream.Length * (100 - progressStartValue)) + progressStartValue;
                        onProgress((int)rate);
                    }
                }
                blobStream.Close();
            }
            if(uploadCancel) {
                await DeleteBlobFile(client, blobFileName);
            }
        }
        /// <summary>
        /// Downloads the package into setupTargetFolder under a new GUID file name and returns its
        /// full path, or an empty string if cancelled. Only HttpRequestException is turned into
        /// CannotConnectException here; other failures propagate as they are.
        /// </summary>
        public async Task<string> DownloadDevicePackage(RepositoryEntryItem repositoryEntryItem, string setupTargetFolder, Action<int> progress,Func<bool> checkCancel) {
            progress(0);
            using(var client = ConfigureHttpClient()) {

                try {
                    await CheckConnection(client);
                } catch(Exception ex) {
                    throw new CannotConnectException("Cannot Connect",ex);
                }

                try {
                    // Only the entry's Id is sent; the reply carries the blob address.
                    var param = new { repositoryEntryItem.Id};

                    // The POST is started before the target file name is built and awaited
                    // afterwards.
                    var responseTask = client.PostAsync("/api/DevicePackage/Download", param, new JsonMediaTypeFormatter() {SerializerSettings = {TypeNameHandling = TypeNameHandling.Auto}}, "application/json");
                    var zipFileName = Guid.NewGuid().ToString("D");
                    zipFileName = Path.Combine(setupTargetFolder,zipFileName);
                    var response = await responseTask;
                    if(!response.IsSuccessStatusCode) {
                        // HandleHttpError throws a server-mapped exception for 4xx bodies with an
                        // ErrorCode and for any 5xx. Every other failure status falls through to
                        // the generic InvokeMethodException.
                        HandleHttpError(response);
                        throw new InvokeMethodException("Failed to invoke the method.");
                    }
                    return DownloadBlob(progress, checkCancel, response, zipFileName);
                } catch(HttpRequestException ex) {
                    throw new CannotConnectException(ex.Message,ex);
                }
            }
        }
        /// <summary>
        /// Both checks run in turn, but each acts only within its own status range, so at most one
        /// of them throws.
        /// </summary>
        private static void HandleHttpError(HttpResponseMessage response) {
            Handle400Error(response);
            Handle500Error(response);
        }
        private static void Handle400Error(HttpResponseMessage response) {
            // Acts only on statuses 400 to 499. The body must be a JSON object of strings whose
            // ErrorCode holds an integer, read together with Message.
            if(((int)response.StatusCode) < 400 || ((int)response.StatusCode) >= 500) return;
            var result = response.Content.ReadAsStringAsync().Result;
            if(result == null) return;
            var resultDic = JsonConvert.DeserializeObject<Dictionary<string, string>>(result);
            if(resultDic == null) return;
            if(!resultDic.ContainsKey("ErrorCode")) return;
            var errorCode = int.Parse(resultDic["ErrorCode"]);
            // LorveZaExceptionHelper maps the numeric code and message to an exception; if it
            // returns null, nothing is thrown and the caller's generic exception is used.
            lorveZa.Exceptions.LorveZaException lorveZaException = LorveZaExceptionHelper.GetException(errorCode,resultDic["Message"]);
            if(lorveZaException == null) return;
            throw lorveZaException;
        }
        private static void Handle500Error(HttpResponseMessage response) {
            // Any 5xx status becomes a lorveZa.Exceptions.LorveZaException whose message holds the
            // status code name.
            if(((int)response.StatusCode) < 500 || ((int)response.StatusCode) >= 600) return;
            string msg = string.Format("lorveZa Server Error, Status Code: {0}",response.StatusCode);
            throw new lorveZa.Exceptions.LorveZaException(msg);
        }
        /// <summary>
        /// Reads the SAS address from the Download reply and copies the blob to zipFileName in
        /// BlockSize chunks. FileMode.CreateNew makes it throw if that file already exists.
        /// </summary>
        private static string DownloadBlob(Action<int> progress, Func<bool> checkCancel, HttpResponseMessage response, string zipFileName) {
            var result = response.Content.ReadAsStringAsync().Result;
            var resultDic = JsonConvert.DeserializeObject<Dictionary<string, string>>(result);
            var blobStorageSas = resultDic["BlobStorageSAS"];
            // A cancel here returns before the local file is created.
            if(checkCancel())
                return string.Empty;
            var blob = new CloudBlockBlob(new Uri(blobStorageSas));
            using(var blobStream = blob.OpenRead()) {
                var fileStream = new FileStream(zipFileName, FileMode.CreateNew, FileAccess.Write);
                var buffer = new byte[BlockSize];
                long totalDownloadSize = 0;
                // Cancel is polled before each chunk; breaking leaves the loop with the file
                // partly written, and the check after the loop then returns an empty string.
                while(blobStream.Position != blobStream.Length) {
                    if(checkCancel())
                        break;
                    var downloadSize = blobStream.Read(buffer, 0, BlockSize);
                    fileStream.Write(buffer, 0, downloadSize);
                    totalDownloadSize += downloadSize;
                    // Progress here runs over the full 0 to 100 range, for example 512,000 of
                    // 2,048,000 bytes gives 25.
                    var rate = ((double)totalDownloadSize / blobStream.Length) * 100;
                    progress((int)rate);
                }
                fileStream.Close();
            }
            if(checkCancel())
                return string.Empty;
            // 100 is reported explicitly, so an empty blob, which skips the loop, still ends at
            // full progress.
            progress(100);
            return zipFileName;
        }
        public async Task<ThirdPartySetting> GetThirdPartySetting(string applicationName) {
            using(var client = ConfigureHttpClient()) {
                try {
                    await CheckConnection(client);
                } catch(Exception ex) {
                    throw new CannotConnectException("Cannot Connect",ex);
                }

                try {
                    // The application name is sent as the Id query parameter through Get.
                    return await Get<ThirdPartySetting>(client, "/api/ThirdPartyApplication/GetThirdPartyApplicationInfo" ,applicationName);
                } catch(Exception ex) {
                    throw new InvokeMethodException("Failed to invoke the method.",ex);
                }
            }
        }
        /// <summary>
        /// Unlike the reader methods, a failed POST here is not wrapped: EnsureSuccessStatusCode's
        /// HttpRequestException reaches the caller directly.
        /// </summary>
        public async Task UpdateThirdPartySetting(string applicationNameInfo, string settingsInfo) {
            using(var client = ConfigureHttpClient()) {
                try {
                    await CheckConnection(client);
                } catch(Exception ex) {
                    throw new CannotConnectException("Cannot Connect",ex);
                }
                var parameters = new { ApplicationNameInfo = applicationNameInfo, SettingsInfo = settingsInfo};
                var response = await client.PostAsync("/api/ThirdPartyApplication/UpdateThirdPartyApplicationInfo", parameters,new JsonMediaTypeFormatter() {SerializerSettings = {TypeNameHandling = TypeNameHandling.Auto,PreserveReferencesHandling = PreserveReferencesHandling.Objects}}, "application/json");
                response.EnsureSuccessStatusCode();
            }
        }
        /// <summary>
        /// Returns null when not logged in, which CheckConnection(client) turns into
        /// CannotConnectException. Callers dispose the client with using, and that accepts null.
        /// </summary>
        private HttpClient ConfigureHttpClient() {
            if(_token == null)
                return null;

            var threshold = 4096;
            // Requests pass through ClientCompressionHandler with gzip and deflate compressors;
            // 4096 is the threshold given to it.
            var client = new HttpClient(new ClientCompressionHandler(threshold, new GZipCompressor(), new DeflateCompressor()));

            client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
            client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("deflate"));
            // BaseAddress lets the relative API paths in Get, GetRepositor and the POST helpers
            // resolve against Properties.Url.
            client.BaseAddress = new Uri(Properties.Url);
            // Every request carries the stored token as a Bearer header, so a token cleared after
            // this client is built stays in use until the client is disposed.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _token.Token);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // Expect: 100-continue is turned off so request bodies are sent without waiting for an
            // interim reply.
            client.DefaultRequestHeaders.ExpectContinue = false;
            return client;
        }
        private async Task CheckConnection(HttpClient client) {
            if(client == null)
                throw new CannotConnectException();

            // The full URL is built from Properties.Url rather than relying on BaseAddress.
            var result = await client.GetAsync(Properties.Url + "/api/Account/TestAuthorization");
            if(result.IsSuccessStatusCode == false) {
                // A rejected test drops the token, so the next CheckConnection() call logs in
                // again.
                _token = null;
                throw new CannotConnectException();
            }
        }
        /// <summary>
        /// Sends the ids as indexed query parameters. Guid.Empty entries are skipped without
        /// advancing n, so indexes stay contiguous. For example, [A, Empty, B] becomes
        /// ?repositoryIds[0]=A&amp;repositoryIds[1]=B.
        /// </summary>
        private async Task<T> GetRepositor<T>(HttpClient client, string webApiMethod, IEnumerable<Guid> repositoryItemIds) where T : class {
            var queryString = new StringBuilder();
            int n = 0;
            foreach (var repositoryItemId in repositoryItemIds)
            {
                if (repositoryItemId == Guid.Empty)
                    continue;

                if (n == 0)
                {
                    queryString.Append(string.Format("?repositoryIds[{0}]={1}", n, repositoryItemId));
                }
                else
                {
                    queryString.Append(string.Format("&repositoryIds[{0}]={1}", n, repositoryItemId));
                }
                n++;
            }

            var result = await client.GetAsync(webApiMethod + queryString);
            result.EnsureSuccessStatusCode();

            var jsonMediaTypeFormatter = new JsonMediaTypeFormatter();
            // Reading with TypeNameHandling.Auto lets $type entries in the reply choose concrete
            // subclasses of the declared element types.
            jsonMediaTypeFormatter.SerializerSettings.TypeNameHandling = TypeNameHandling.Auto;
            var t = await result.Content.ReadAsAsync<T>(new [] { jsonMediaTypeFormatter });

            return t;
        }
        private async Task<T> Get<T>(HttpClient client, string webApiMethod, string id = null) where T : class {
            // A null or empty id sends no query string; otherwise the id is appended as given
            // after ?Id=.
            var strId = !string.IsNullOrEmpty(id) ? "?Id="+id : string.Empty;
            var result = await client.GetAsync(webApiMethod + strId);
            result.EnsureSuccessStatusCode();
            var jsonMediaTypeFormatter = new JsonMediaTypeFormatter();
            jsonMediaTypeFormatter.SerializerSettings.TypeNameHandling = TypeNameHandling.Auto;
            var t = await result.Content.ReadAsAsync<T>(new [] { jsonMediaTypeFormatter });
            return t;
        }
        /// <summary>
        /// Logs in with the password grant by posting form fields to the token endpoint. It uses
        /// its own client without an Authorization header, because no token exists yet.
        /// </summary>
        async Task Connect() {
            var postData = new List<KeyValuePair<string, string>>();
            postData.Add(new KeyValuePair<string, string>("grant_type", "password"));
            postData.Add(new KeyValuePair<string, string>("username", Properties.User));
            postData.Add(new KeyValuePair<string, string>("Password", Properties.Password));
            var content = new FormUrlEncodedContent(postData);

            var threshold = 4096;
            using(var client = new HttpClient(new ClientCompressionHandler(threshold, new GZipCompressor(), new DeflateCompressor()))) {

                client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
                client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("deflate"));
                client.DefaultRequestHeaders.ExpectContinue = false;

                var result = await client.PostAsync(Properties.Url + "/api/Account/Token", content);
                // The body is read whatever the status code. TokenContainer is built from that
                // text, and any failure while reading or building it leaves _token null before the
                // exception is rethrown.
                var resultContent = result.Content.ReadAsStringAsync();
                try {
                    var readResult = await resultContent;
                    _token = new TokenContainer(readResult);
                }catch(Exception) {
                    _token = null;
                    throw;
                }
            }
        }
        /// <summary>
        /// Set once by the constructor and read for the base URL, user and password.
        /// </summary>
        public SessionProperties Properties { get => _sessionProperties; private set => _sessionProperties = value; }
        private SessionProperties _sessionProperties;

        /// <summary>
        /// Nothing is held open between calls, so there is nothing to release here.
        /// </summary>
        public void Dispose() {
        }

        /// <summary>
        /// Returns the boolean that the server puts in the body. A non-success status throws
        /// HttpRequestException without wrapping.
        /// </summary>
        public async Task<bool> IsGTCAccepted(Guid vendorRepositoryId) {
            using(var client = ConfigureHttpClient()) {
                try {
                    await CheckConnection(client);
                } catch(Exception ex) {
                    throw new CannotConnectException("Cannot Connect",ex);
                }

                var parameters = new { VendorRepositoryId = vendorRepositoryId};
                var response = await client.PostAsync("/api/Repository/IsGTCAccepted", parameters,
                                                      new JsonMediaTypeFormatter() { SerializerSettings = { TypeNameHandling = TypeNameHandling.Auto,PreserveReferencesHandling = PreserveReferencesHandling.Objects } }, "application/json");
                response.EnsureSuccessStatusCode();
                var result = await response.Content.ReadAsAsync<bool>();
                return result;
            }
        }

        /// <summary>
        /// Records acceptance on the server; like IsGTCAccepted, HTTP failures surface as unwrapped
        /// HttpRequestException.
        /// </summary>
        public async Task AcceptGTC(Guid vendorRepositoryId) {
            using(var client = ConfigureHttpClient()) {
                try {
                    await CheckConnection(client);
                } catch(Exception ex) {
                    throw new CannotConnectException("Cannot Connect",ex);
                }
                var parameters = new { VendorRepositoryId = vendorRepositoryId };
                var response = await client.PostAsync("/api/Repository/AcceptGTC", parameters,
                                                      new JsonMediaTypeFormatter() { SerializerSettings = { TypeNameHandling = TypeNameHandling.Auto, PreserveReferencesHandling = PreserveReferencesHandling.Objects } }, "application/json");
                response.EnsureSuccessStatusCode();
            }
        }

        /// <summary>
        /// Returns the GTC text as a JSON string read from the reply body.
        /// </summary>
        public async Task<string> GetGTC(Guid vendorRepositoryId) {
            using(var client = ConfigureHttpClient()) {
                try {
                    await CheckConnection(client);
                } catch(Exception ex) {
                    throw new CannotConnectException("Cannot Connect",ex);
                }
                var parameters = new { VendorRepositoryId = vendorRepositoryId };
                var response = await client.PostAsync("/api/Repository/VendorGTC", parameters,
                                                      new JsonMediaTypeFormatter() { SerializerSettings = { TypeNameHandling = TypeNameHandling.Auto,PreserveReferencesHandling = PreserveReferencesHandling.Objects } }, "application/json");
                response.EnsureSuccessStatusCode();
                var result = await response.Content.ReadAsAsync<string>();
                return result;
            }
        }
    }
}
