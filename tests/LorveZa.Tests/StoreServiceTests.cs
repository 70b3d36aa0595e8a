/*
 * Drives StoreService against a StoreServer that runs on a free loopback port for each test. The
 * server has a vendor account, a customer account, a vendor repository with terms and a customer
 * repository. The constructor points the common service locator at DialogLocator, so the service's
 * terms dialog resolves to a view model that AnsweringDialogService records and answers. Helpers
 * build a service for an account, connect it and wait for Updated, upload a generated setup, and
 * download the store's one device type. Dispose stops the server and removes the temp folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using CommonServiceLocator;
using lorveZa.Exceptions;
using LorveZaStore;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.lorveZa.Integration.Interface;
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using MelmeNix.Application.Services;
using MelmeNix.lorveZa.Integration;
using Xunit;

namespace LorveZa.Tests
{
    /// <summary>
    /// The store service's jobs against the stand-in store on 127.0.0.1, which the lorveZa
    /// settings point at.
    /// </summary>
    public class StoreServiceTests : IDisposable
    {
        private const string VendorUser = "vendor";
        private const string VendorPassword = "vendor-password";
        private const string CustomerUser = "customer";
        private const string CustomerPassword = "customer-password";
        /// <summary>
        /// Upper bound for every wait on the service's events; a wait that runs out fails the test
        /// instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Parent of each account's download cache folder, named by user, and of the setup folders
        /// that Upload writes.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "lorveZaStore" + Guid.NewGuid().ToString("N"));
        private readonly StoreServer _server;
        private readonly Guid _vendorRepositoryId;
        /// <summary>
        /// Shared by every service a test creates, so dialogs from the vendor's upload and the
        /// customer's download land in one list.
        /// </summary>
        private readonly AnsweringDialogService _dialogService = new AnsweringDialogService();
        /// <summary>
        /// Shared in the same way; Connect prints these errors when Updated does not arrive in
        /// time.
        /// </summary>
        private readonly RecordingLoggingService _loggingService = new RecordingLoggingService();
        /// <summary>
        /// The device type treated as installed locally; several tests upload it and then look it
        /// up as the customer.
        /// </summary>
        private readonly Fdt12DeviceType _installedDtm = new Fdt12DeviceType("Vendor A", "Pressure Sensor", "1.0");

        public StoreServiceTests()
        {
            // Each test runs its own server, on a port FreePort has just found unused.
            _server = new StoreServer(FreePort());
            _server.AddAccount(VendorUser, VendorPassword);
            _server.AddAccount(CustomerUser, CustomerPassword);
            // The returned Guid is the upload target. The last argument is the count that the
            // limit test sets to 0 on a second repository so that its download is refused.
            _vendorRepositoryId = _server.AddVendorRepository("Vendor A", VendorUser, "Terms of Vendor A", 5);
            _server.AddRepository("Customer files", CustomerUser);
            _server.Start();
            // The store service gets its terms dialog through the common service locator, so the
            // locator is set before any service is built.
            ServiceLocator.SetLocatorProvider(() => new DialogLocator());
            // Initialized before CreateService hands LocalizeService.Current to the services.
            LocalizeService.Current.InitializeData(null);
        }

        public void Dispose()
        {
            _server.Dispose();
            // Checked because a test can finish without anything having created the folder.
            if (Directory.Exists(_root))
            {
                Directory.Delete(_root, true);
            }
        }

        [Fact]
        public void TestConnectionLogsInAndRefusesAWrongPassword()
        {
            var service = CreateService(CustomerUser, CustomerPassword);
            var results = new BlockingCollection<bool>();
            // Results are queued so the test can wait for each one in turn, with a timeout.
            service.ConnectionFinished += (sender, e) => results.Add(e.ConnectionSuccessed);

            service.TestConnection(_server.Url, CustomerUser, CustomerPassword);
            Assert.True(Take(results));
            service.TestConnection(_server.Url, CustomerUser, "wrong password");
            // A wrong password for the same account must come back as a failed connection result.
            Assert.False(Take(results));
        }

        [Fact]
        public void ListsTheRepositoriesTheAccountReadsAndWrites()
        {
            var service = CreateService(CustomerUser, CustomerPassword);
            var retrieved = new BlockingCollection<RepositoryItemRetrivedEventArgs>();
            service.RepositoryItemRetrived += (sender, e) => retrieved.Add(e);

            service.Initialize();
            // The test expects two lists, one with OnlyWritable set and one without. It does not
            // rely on their order and picks each by that flag.
            var lists = new[] { Take(retrieved), Take(retrieved) };

            var readable = lists.Single(list => !list.OnlyWritable).RepositoryItems;
            // Each root wraps one child named after its repository, and no root is selectable. The
            // customer reads both repositories but can write only its own.
            Assert.Equal(new[] { "Vendor A", "Customer files" }, readable.Select(root => root.Children.Single().Name));
            Assert.False(readable.Any(root => root.Selectable));
            var writable = lists.Single(list => list.OnlyWritable).RepositoryItems;
            Assert.Equal("Customer files", writable.Single().Children.Single().Name);
        }

        [Fact]
        public void UploadedSetupIsListedInTheStore()
        {
            var vendorService = Connect(VendorUser, VendorPassword);

            // Uploading into the vendor repository shows its terms first; the dialog service
            // answers true unless told otherwise.
            Assert.Equal(UploadDtmSetupResult.Succeeded, Upload(vendorService, _vendorRepositoryId, _installedDtm));

            // With no local DTMs passed in, the one uploaded type counts as existing only in the
            // store. Its DtmProgId is vendor, dot, name: "Vendor A.Pressure Sensor".
            var storeOnly = Connect(CustomerUser, CustomerPassword).GetDtmsOnlyExistsInLorveZa(new IDtmInfo[0]).Single();
            Assert.Equal("Pressure Sensor", storeOnly.DeviceName);
            Assert.Equal("Vendor A.Pressure Sensor", ((MelmeNix.Application.Model.DtmInfo)storeOnly).DtmProgId);
            // The vendor accepted its repository's terms before uploading into it.
            Assert.Equal(new object[] { "Vendor A", "Terms of Vendor A" }, _dialogService.Shown.Single());
        }

        [Fact]
        public void SearchFindsTheStoresSetupsOfAnInstalledDtm()
        {
            // The store holds only version 2.0 while 1.0 is installed: no exact match, one newer
            // version and the state for that. A device name absent from the store is local only.
            Upload(Connect(VendorUser, VendorPassword), _vendorRepositoryId, new Fdt12DeviceType("Vendor A", "Pressure Sensor", "2.0"));
            var service = Connect(CustomerUser, CustomerPassword);
            var installed = _installedDtm.ToDtmInfo();

            Assert.Empty(service.GetMatchedDtmInfosFromLorveZa(installed));
            Assert.Equal("2.0", service.GetNewerDtmInfosFromLorveZa(installed).Single().DeviceType.Version);
            Assert.Equal(LorveZaState.NewerVerisonOnlyExistsInLorveZa, service.CheckLorveZaState(installed));
            Assert.Equal(LorveZaState.OnlyExistsInLocal, service.CheckLorveZaState(new Fdt12DeviceType("Vendor A", "Flow Meter", "1.0").ToDtmInfo()));
        }

        [Fact]
        public void DownloadAsksForTheVendorsTermsUntilTheyAreAccepted()
        {
            Upload(Connect(VendorUser, VendorPassword), _vendorRepositoryId, _installedDtm);
            var service = Connect(CustomerUser, CustomerPassword);
            // Drops the vendor's upload terms dialog so that only the customer's dialogs are
            // counted below.
            _dialogService.Shown.Clear();

            _dialogService.Answer = false;
            // Declining the terms gives null, and the server counts no download.
            Assert.Null(Download(service));
            Assert.Equal(0, _server.CurrentDownloads(_vendorRepositoryId));

            _dialogService.Answer = true;
            Assert.NotNull(Download(service));
            Assert.Equal(1, _server.CurrentDownloads(_vendorRepositoryId));
            // The terms are shown again on the second attempt because the first was declined: two
            // dialogs in all.
            Assert.Equal(2, _dialogService.Shown.Count);
        }

        [Fact]
        public void DownloadUnpacksTheSetupAndCachesThePackage()
        {
            Upload(Connect(VendorUser, VendorPassword), _vendorRepositoryId, _installedDtm);
            var service = Connect(CustomerUser, CustomerPassword);

            var downloaded = Download(service);

            // The extracted setup holds the text Upload wrote: "setup of " plus the device name.
            Assert.Equal("setup of Pressure Sensor", File.ReadAllText(downloaded.SelectedExecutableFile.FullPath));
            string cacheFolder = Path.GetDirectoryName(downloaded.MainPackageFolder);
            // The cache index file sits in the folder that holds the package folders. Its single
            // Package element names the downloaded folder by its last path part.
            var cached = XDocument.Load(Path.Combine(cacheFolder, "DownloadedPackages.xml")).Root.Elements("Package").Single();
            Assert.Equal(Path.GetFileName(downloaded.MainPackageFolder), cached.Attribute("FolderName").Value);
            // The second request is served from the cache.
            Assert.Equal(downloaded.MainPackageFolder, Download(service).MainPackageFolder);
            // The server still counts one download after the second call.
            Assert.Equal(1, _server.CurrentDownloads(_vendorRepositoryId));
        }

        [Fact]
        public void DownloadBeyondTheVendorsLimitIsRefused()
        {
            // Nothing is uploaded to Vendor A in this test, so Download's Single picks the Vendor
            // B type from this repository, whose count is 0.
            Guid exhaustedRepositoryId = _server.AddVendorRepository("Vendor B", VendorUser, "Terms of Vendor B", 0);
            Upload(Connect(VendorUser, VendorPassword), exhaustedRepositoryId, new Fdt12DeviceType("Vendor B", "Level Sensor", "1.0"));
            var service = Connect(CustomerUser, CustomerPassword);

            Assert.Throws<DownloadLimitExceededException>(() => Download(service));
            // Besides the exception, the error log must receive this text.
            Assert.Contains("DownloadlorveZaDtm_DownloadLimitReached", _loggingService.Errors);
        }

        private StoreService CreateService(string user, string password)
        {
            var settings = new LorveZaSettings { Url = _server.Url, User = user, Password = password };
            // Each account caches downloads in its own folder under _root, with a size of 100 *
            // 1024 * 1024 = 104,857,600 bytes.
            var userSettings = new UserSettings { DownloadCacheFolder = Path.Combine(_root, user), DownloadCacheFolderSize = 100 * 1024 * 1024 };
            var fileSystem = new FileSystem();
            var identificationHelper = new LorveZaDeviceTypeIdentificationHelper();
            ILocalizeService localizeService = LocalizeService.Current;
            // ImmediateMarshal runs the service's UI-thread work inline, so no dispatcher loop is
            // needed. Dialogs and errors go to the shared recorders.
            return new StoreService(new CategoryNameService(localizeService), settings, null, null, localizeService, null, _dialogService,
                new ImmediateMarshal(), _loggingService, fileSystem, null, identificationHelper, new DevicePackageGenerator(identificationHelper, null),
                null, new LocalCacheManager(fileSystem, _loggingService, userSettings), userSettings);
        }

        /// <summary>
        /// Connects as the frame does at start and waits until the store's device types are in.
        /// </summary>
        private StoreService Connect(string user, string password)
        {
            var service = CreateService(user, password);
            var updated = new ManualResetEventSlim();
            service.Updated += (sender, e) => updated.Set();
            service.Initialize();
            // On timeout, the assertion message lists the logged errors one per line.
            Assert.True(updated.Wait(Timeout), string.Join("\n", _loggingService.Errors));
            return service;
        }

        private UploadDtmSetupResult Upload(StoreService service, Guid repositoryId, Fdt12DeviceType dtm)
        {
            // Each upload gets its own folder, so two uploads in one test do not write the same
            // setup.exe.
            string setupFolder = Path.Combine(_root, "setup" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(setupFolder);
            string setup = Path.Combine(setupFolder, "setup.exe");
            File.WriteAllText(setup, "setup of " + dtm.Name);
            var information = new UploadDtmSetupInformation(dtm.ToDtmInfo())
            {
                PackageName = dtm.Name,
                MainPackageFolder = setupFolder,
                SelectedExecutableFile = new ExecutableFile(setup),
                SelectedRepository = new RepositoryItem(repositoryId, dtm.VendorName)
            };
            // Progress reports are ignored, and the cancel callback always answers no.
            return service.UploadDtmSetupToLorveZa(new List<IDtmInfo> { dtm.ToDtmInfo() }, information, (progress, message) => { }, () => false);
        }

        private static DownloadDtmSetupInformation Download(StoreService service)
        {
            // Relies on the customer seeing exactly one store device type; Single throws
            // otherwise.
            var storeDeviceType = service.GetDtmsOnlyExistsInLorveZa(new IDtmInfo[0]).Single();
            // A local device type with the same vendor, name and version is built so that the
            // matched lookup returns that store entry. Its Key then identifies the download.
            var storeInfo = service.GetMatchedDtmInfosFromLorveZa(new Fdt12DeviceType(storeDeviceType.DeviceVendor, storeDeviceType.DeviceName, storeDeviceType.DeviceVersion).ToDtmInfo()).Single();
            return service.DownloadDtmSetupFromLorveZa(new DownloadDtmEntry(storeInfo.Key, storeInfo, null), progress => { }, () => false);
        }

        private static T Take<T>(BlockingCollection<T> collection)
        {
            T item;
            // A false result from TryTake within the timeout fails the test instead of blocking.
            Assert.True(collection.TryTake(out item, Timeout));
            return item;
        }

        private static int FreePort()
        {
            // Binding port 0 lets the OS pick a free port. The listener is stopped at once so the
            // server can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
