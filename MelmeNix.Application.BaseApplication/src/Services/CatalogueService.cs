/*
 * Wraps the runtime frame's DTM catalog as a shared service. The catalog object is created on
 * first access to Catalogue, with its Changed and Disposed handlers attached, and every query
 * method and Xml pass straight through to it. Update marks a run as in progress under _locking,
 * resets the wait event, subscribes the update handlers and starts Catalogue.Update. A run ends in
 * OnUpdated, in the failure branch of Update or in Cancel. Each of these clears the flag and sets
 * the event that WaitForCatalogUpdating blocks on; OnUpdated and Cancel then dispose the catalog,
 * so the next access creates a fresh one. Found DTMs and device types pass through a custom filter
 * and a duplicate check before they are forwarded to Events.
 */
using System;
using System.Collections;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Runtime.InteropServices;
using Fdt;
using CommonServiceLocator;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Runtime.Exceptions;
using ILogEventListener = MelmeNix.Runtime.Callbacks.ILogEventListener;

namespace MelmeNix.Application.Services
{
    [Export(typeof (IDtmCatalogueService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CatalogueService : IDtmCatalogueService, IDisposable
    {
        private readonly IProjectPersistence _projectPersistence;
        private readonly IExceptionService _exceptionHandler;
        private readonly IFDTCONTAINERService _fDTCONTAINERService;
        private readonly IDeviceTypeIdentificationHelper _deviceTypeIdentificationHelper;
        /// <summary>
        /// Guards catalog creation, _catalogUpdatingInProgress and the Set/Reset of _waitEvent; it
        /// is not held while the catalog itself updates, so queries and Cancel can run during an
        /// update.
        /// </summary>
        private readonly object _locking;
        private readonly ILoggingService _loggingService;

        /// <summary>
        /// Passed to GetDTMCatalog only when the catalog is created, so a new value affects only a
        /// catalog created after the current one is gone.
        /// </summary>
        private Runtime.DataAccessModeEnum _accessMode;
        private Runtime.IDTMCatalog _catalog;
        /// <summary>
        /// Set by the catalog's Changed event and cleared at the end of Update; the Changed
        /// property also reports the catalog's own DTMInstallationChanged flag.
        /// </summary>
        private bool _changed;
        /// <summary>
        /// Reset when a run starts and set when it finishes, fails or is cancelled;
        /// WaitForCatalogUpdating blocks on it.
        /// </summary>
        private readonly DynamicWaitEvent _waitEvent;
        private bool _catalogUpdatingInProgress;

        [ImportingConstructor]
        public CatalogueService(IProjectPersistence projectPersistence,
                                IExceptionService exceptionHandler,
                                IFDTCONTAINERService fDTCONTAINERService,
                                IDeviceTypeIdentificationHelper deviceTypeIdentificationHelper,
                                ILoggingService loggingService)
        {
            _projectPersistence = projectPersistence;
            _exceptionHandler = exceptionHandler;
            _fDTCONTAINERService = fDTCONTAINERService;
            _loggingService = loggingService;
            _deviceTypeIdentificationHelper = deviceTypeIdentificationHelper;
            _accessMode = Runtime.DataAccessModeEnum.Normal;
            _changed = false;
            Events = new CatalogueServiceEvents();
            _waitEvent = new DynamicWaitEvent();
            _catalogUpdatingInProgress = false;
            _locking = new object();
            // The filter is looked up once here; if the lookup throws, it stays null, and
            // CanAddToDeviceCatalog then accepts every DTM.
            InitializeDeviceCatalogCustomFilter();
        }

        private IDeviceCatalogCustomFilter DeviceCatalogCustomFilter { get; set; }

        [Import("LogEventListener")] 
        private ILogEventListener _logEventListener;

        #region IDTMCatalogueService Members

        public Runtime.DataAccessModeEnum AccessMode
        {
            get { return _accessMode; }
            // OnLine is stored as Normal, so setting OnLine and reading back gives Normal; any
            // other value is stored as given.
            set { _accessMode = value == Runtime.DataAccessModeEnum.OnLine ? Runtime.DataAccessModeEnum.Normal : value; }
        }

        public Runtime.IDTMCatalog Catalogue
        {
            get
            {
                // Check and creation under one lock, so concurrent first callers create a single
                // catalog and attach Changed and Disposed once. After DisposeCatalogue or the
                // catalog's Disposed event clears the field, the next access creates a new catalog
                // with the current AccessMode.
                lock (_locking)
                {
                    if (_catalog == null)
                    {
                        Runtime.IRuntimeFrame runtimeFrame = _fDTCONTAINERService.RuntimeFrame;
                        _catalog = runtimeFrame.GetDTMCatalog(AccessMode, _logEventListener);
                        RegisterCatalogueEvents();
                    }
                }
                return _catalog;
            }
        }

        public bool Changed
        {
            get
            {
                if (_changed)
                {
                    return true;
                }

                // Goes through the Catalogue property, so asking Changed creates the catalog if
                // none exists.
                return Catalogue.DTMInstallationChanged;
            }
        }

        #endregion

        #region ICatalogueService Members

        public void Dispose()
        {
            // Update handlers are removed first; the change and disposal handlers are removed and
            // the catalog disposed only when a catalog exists.
            UnregisterCatalogueUpdateEvents();
            if (_catalog != null)
            {
                UnregisterCatalogueEvents();
                _catalog.Dispose();
            }
        }

        public CatalogueServiceEvents Events { get; private set; }

        public void WaitForCatalogUpdating()
        {
            lock (_locking)
            {
                // Returns at once when no run is active; otherwise the lock is released before
                // waiting without timeout (-1), so the finishing thread can take it to set the
                // event.
                if (!_catalogUpdatingInProgress)
                {
                    return;
                }
            }
            _waitEvent.Wait(-1);
        }

        public void Cancel()
        {
            lock (_locking)
            {
                // Nothing to cancel when no run is active.
                if (!_catalogUpdatingInProgress)
                {
                    return;
                }
            }
            // The flag is cleared and waiters are released here only when a catalog exists;
            // StopUpdate is called before that, and the catalog is then disposed so the next
            // access creates a new one.
            if (_catalog != null)
            {
                _catalog.StopUpdate();
                lock (_locking)
                {
                    _catalogUpdatingInProgress = false;
                    _waitEvent.Set();
                }
                DisposeCatalogue();
            }
            UnregisterCatalogueUpdateEvents();
        }

        public Runtime.IDeviceClassificationEntry[] QueryForDeviceClassification(string filterExpression, string sort)
        {
            return Catalogue.DeviceClassificationQuery(filterExpression, sort);
        }

        public Runtime.IDeviceTypeInfoEntry[] QueryForDeviceType(string filterExpression, string sort)
        {
            return Catalogue.DeviceTypeQuery(filterExpression, sort);
        }

        public Runtime.IDeviceTypeInfoEntry[] QueryForDeviceTypeRequiringProtocol(BusCategory requiredProtocol)
        {
            return Catalogue.DeviceTypeByProtocolQuery(requiredProtocol);
        }

        /// <summary>
        /// Both protocol queries call the same catalog method, DeviceTypeByProtocolQuery.
        /// </summary>
        public Runtime.IDeviceTypeInfoEntry[] QueryForDeviceTypeSupportingProtocol(BusCategory supportedProtocol)
        {
            return Catalogue.DeviceTypeByProtocolQuery(supportedProtocol);
        }

        public Runtime.IDeviceVendorEntry[] QueryForDeviceVendor(string filterExpression, string sort)
        {
            return Catalogue.DeviceVendorQuery(filterExpression, sort);
        }

        public Runtime.IDtmInfoEntry[] QueryForDtmInfo(string filterExpression, string sort)
        {
            return Catalogue.DTMInfoQuery(filterExpression, sort);
        }

        public Runtime.IDtmTypeEntry[] QueryForDtmType(string filterExpression, string sort)
        {
            return Catalogue.DTMTypeQuery(filterExpression, sort);
        }

        public Runtime.IDtmVendorEntry[] QueryForDtmVendor(string filterExpression, string sort)
        {
            return Catalogue.DTMVendorQuery(filterExpression, sort);
        }

        public Runtime.IProtocolEntry[] QueryForProtocol(string filterExpression, string sort)
        {
            return Catalogue.ProtocolQuery(filterExpression, sort);
        }

        public string Xml
        {
            // Returns the catalog's raw data string, creating the catalog first if needed.
            get { return Catalogue.DTMCatalogData; }
        }

        public void Update()
        {
            // Check and set of the flag happen in one lock, so a second Update during a run
            // returns at once. The event is reset in the same step, so a caller of
            // WaitForCatalogUpdating that sees the flag set blocks until this run ends.
            lock (_locking)
            {
                if (_catalogUpdatingInProgress)
                {
                    return;
                }
                _waitEvent.Reset();
                _catalogUpdatingInProgress = true;
            }
            
            // Handlers are attached before the run starts so its Progress, BeforeUpdated, FoundDtm
            // and other events reach the forwarding handlers; this goes through Catalogue and
            // creates the catalog if needed.
            RegisterCatalogueUpdateEvents();
            try
            {
                // On success the flag stays set here; OnUpdated clears it when the catalog reports
                // completion.
                Catalogue.Update();
            }
            catch (EnvironmentBrokenException exception)
            {
                 // The process ends with exit code -1 after the exception is reported.
                 _exceptionHandler.HandleException(exception);
                // Exit on environmental issues
                Environment.Exit(-1);
            }
            catch (Exception exception)
            {
                // Other failures are reported here; the in-progress flag is cleared and waiters
                // are released.
                Marshal.GetHRForException(exception);
                // Handlers are removed and waiters released before HandleException runs, so
                // waiting callers do not stay blocked while the error is handled.
                UnregisterCatalogueUpdateEvents();
                lock (_locking)
                {
                    _catalogUpdatingInProgress = false;
                    _waitEvent.Set();
                }
                _exceptionHandler.HandleException(exception);
            }
            // Cleared after a successful call and after a handled non-environment failure alike.
            _changed = false;
        }

        #endregion

        private void InitializeDeviceCatalogCustomFilter()
        {
            try
            {
                DeviceCatalogCustomFilter = ServiceLocator.Current.GetInstance<IDeviceCatalogCustomFilter>();
            }
            catch (Exception)
            {
                DeviceCatalogCustomFilter = null;
            }
        }

        /// <summary>
        /// Uses the field, not the property, because it is called from inside the Catalogue getter
        /// while the lock is held.
        /// </summary>
        protected void RegisterCatalogueEvents()
        {
            if (_catalog != null)
            {
                Runtime.IDtmCatalogEvents catalogEvents = _catalog.Events;
                catalogEvents.Changed += OnChanged;
                catalogEvents.Disposed += OnDtmCatalogDisposed;
            }
        }

        /// <summary>
        /// The property access creates the catalog if none exists, so the null check fails only if
        /// creation returned null.
        /// </summary>
        protected void RegisterCatalogueUpdateEvents()
        {
            if (Catalogue != null)
            {
                Runtime.IDtmCatalogEvents catalogEvents = Catalogue.Events;
                catalogEvents.Progress += OnProgress;
                catalogEvents.BeforeUpdated += OnBeforeUpdated;
                catalogEvents.Updated += OnUpdated;
                catalogEvents.FoundDtm += OnFoundDtm;
                catalogEvents.FoundDtmLoaded += OnFoundDtmLoaded;
                catalogEvents.DtmError += OnDtmError;
            }
        }

        protected void UnregisterCatalogueEvents()
        {
            if (_catalog != null)
            {
                Runtime.IDtmCatalogEvents catalogEvents = _catalog.Events;
                catalogEvents.Changed -= OnChanged;
                catalogEvents.Disposed -= OnDtmCatalogDisposed;
            }
        }

        /// <summary>
        /// Checks the field, so nothing is removed when no catalog exists.
        /// </summary>
        protected void UnregisterCatalogueUpdateEvents()
        {
            if (_catalog != null)
            {
                Runtime.IDtmCatalogEvents catalogEvents = _catalog.Events;
                catalogEvents.Progress -= OnProgress;
                catalogEvents.BeforeUpdated -= OnBeforeUpdated;
                catalogEvents.Updated -= OnUpdated;
                catalogEvents.FoundDtm -= OnFoundDtm;
                catalogEvents.FoundDtmLoaded -= OnFoundDtmLoaded;
                catalogEvents.DtmError -= OnDtmError;
            }
        }

        /// <summary>
        /// Clearing the field makes the next Catalogue access create a new catalog.
        /// </summary>
        private void DisposeCatalogue()
        {
            if (_catalog != null)
            {
                _catalog.Dispose();
                _catalog = null;
            }
        }

        private void OnBeforeUpdated(object sender, Runtime.FoundDtmDeviceTypesEventArgs args)
        {
            // Must be called before internal codes since this function may filter the device types
            // extracted from DTMs to be added into device catalog.
            RemoveDuplicatedDeviceTypes(args);

            // Listeners receive the same args, so they already see UseForDtmCatalogue cleared on
            // duplicates.
            Events.OnBeforeUpdated(sender, args);
        }

        private void OnChanged(object sender)
        {
            _changed = true;
            // Propagate to event listeners
            Events.OnChanged(sender);
        }

        /// <summary>
        /// The field is cleared without calling Dispose; the next Catalogue access creates a new
        /// catalog.
        /// </summary>
        private void OnDtmCatalogDisposed(object sender)
        {
            // The catalog gets invalid
            _catalog = null;
        }

        private void OnDtmError(object sender, string dtmId, string message)
        {
            Events.OnDtmError(sender, dtmId, message);
        }

        private void OnFoundDtm(object sender, Runtime.FoundDtmEventArgs args)
        {
            // Ask the registered catalog filter whether this DTM may be used for the catalog.
            bool useThisDtmForCatalogue = CanAddToDeviceCatalog(args);

            // Propagate the event to event listeners
            Events.OnFoundDtm(sender, args);

            // The filter is asked before listeners run, but its answer is written after them, so
            // it replaces any value a listener set on UseForDTMCatalogue.
            args.UseForDTMCatalogue = useThisDtmForCatalogue;
        }

        private void OnFoundDtmLoaded(object sender, Runtime.FoundDtmLoadedEventArgs args)
        {
            Events.OnFoundDtmLoaded(sender, args);
        }

        /// <summary>
        /// Change attribute "UseForDTMCatalog" to false for duplicated device types if more than one device types 
        /// have the same identifier.
        /// </summary>
        /// <param name="args"></param>
        private void RemoveDuplicatedDeviceTypes(Runtime.FoundDtmDeviceTypesEventArgs args)
        {
            // List of device type identifiers
            ArrayList identifiers = new ArrayList();
            IOEMSettings oemSettings = ServiceLocator.Current.GetInstance<IOEMSettings>();

            // The first entry with a given identifier is kept. For identifiers A, B, A the third
            // entry is marked unused and logged as a warning, and the first stays.
            // ArrayList.Contains compares strings by value, case-sensitively.
            foreach (Runtime.FoundDtmDeviceTypeInfo foundDtmDeviceTypeInfo in args.FoundDtmDeviceTypeInfos)
            {
                string identifier = _deviceTypeIdentificationHelper.GetDeviceTypeIdentifier(foundDtmDeviceTypeInfo.DeviceTypeInfo);
                if (identifiers.Contains(identifier))
                {
                    // Duplicate identifier, do not use this entry in device catalog.
                    string message = string.Format(CultureInfo.InvariantCulture, "Duplicated Device type identifier :{0} with Device name:{1} was found.", identifier, foundDtmDeviceTypeInfo.DeviceTypeInfo.Name);
                    // Logged with the OEM application name as the event source.
                    _loggingService.FdtLogEvent(Runtime.LogEventTypeEnum.Warning, oemSettings.ApplicationName, message);
                    foundDtmDeviceTypeInfo.UseForDtmCatalogue = false;
                    continue;
                }
                identifiers.Add(identifier);
            }
        }

        /// <summary>
        /// Checks for registered catalog filter. 
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <returns></returns>
        private bool CanAddToDeviceCatalog(Runtime.FoundDtmEventArgs args)
        {
            // A missing filter accepts every DTM; a filter that throws rejects the DTM.
            try
            {
                if (DeviceCatalogCustomFilter == null)
                {
                    return true;
                }
                return DeviceCatalogCustomFilter.AllowAddToDeviceTypeCatalog(args.MajorFdtVersion);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void OnProgress(object sender, Runtime.ProgressEventArgs args)
        {
            Events.OnProgress(sender, args);
        }

        private void OnUpdated(object sender, string resultMessage)
        {
            // Update handlers are removed before saving, so no further update events are forwarded
            // after completion.
            UnregisterCatalogueUpdateEvents();
            try
            {
                Catalogue.Save();

                if (_projectPersistence != null)
                {
                    _projectPersistence.UpdateDeviceCatalogUpdateRequiredFile();
                }
            }
            catch (Exception exception)
            {
                _exceptionHandler.HandleException(exception);
            }
            finally
            {
                // The finally block always clears the flag, releases waiters and raises Updated,
                // even when Save or the persistence update failed; the catalog is then disposed so
                // the next access creates a new one.
                lock (_locking)
                {
                    _catalogUpdatingInProgress = false;
                    _waitEvent.Set();
                }
                Events.OnUpdated(sender, resultMessage);
                DisposeCatalogue();
            }
        }
    }
}
