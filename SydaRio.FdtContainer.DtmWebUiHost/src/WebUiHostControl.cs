/*
 * Hosts a WebView2 browser in a WPF control that serves a DTM web UI from a package file and shows
 * audit-trail notifications beside it. Initialize opens the package and creates the function
 * wrapper. When the browser element loads, a WebView2 environment is created, a catch-all request
 * filter is installed once initialization completes, and the start page is requested from a
 * virtual host name, so requests are answered from the package or from an embedded script. After
 * each navigation the wrapper, its data connector and its trace object are exposed to script, and
 * the page receives the frame id. SubscribeEvent hooks the event bus: normal notifications appear
 * briefly, while confirmation notifications queue until deleted.
 */
using Fdt.Fits;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32.SafeHandles;
using SydaRio.FdtContainer.DtmWebUiHost.Messages;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace SydaRio.FdtContainer.DtmWebUiHost
{
    /// <summary>
    /// Control to show a web browser and usually is used to show the WebUI inside an HMI.
    /// </summary>
    internal partial class WebUiHostControl : UserControl, MelmeNix.Runtime.Callbacks.IDtmWebUiHost, IDisposable, IDtmWebUiOptions, IUserNotification
    {
        #region Private fields

        /// <summary>
        /// Guards _webViewProcessFailed and _initializeWebView2InProgress, which the Loaded
        /// handler, the ProcessFailed handler and Dispose read or write.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Unconfirmed notifications as (message id, text) pairs in arrival order; the head is the
        /// one displayed, and every access holds _confirmationMessagesLock, including the
        /// dispatcher callback that redraws the area.
        /// </summary>
        private readonly Queue<Tuple<string, string>> _confirmationMessages = new Queue<Tuple<string, string>>();
        private readonly object _confirmationMessagesLock = new object();
        private bool _webViewProcessFailed = false;
        private bool _initializeWebView2InProgress = false;
        /// <summary>
        /// A new GUID in hyphenated D format for each control instance, posted to the page after
        /// every navigation.
        /// </summary>
        private readonly string _webFrameId;
        private string _dtmSystemTag;
        /// <summary>
        /// Event bus set by SubscribeEvent; each use goes through ?., so publishing, subscribing
        /// and unsubscribing do nothing while it is null.
        /// </summary>
        private IDtmWebUiEvent _dtmWebUiEvent;
        private DtmWebUiFunctionWrapper _dtmWebUiFunctionWrapper;
        private Package _dtmWebUiPackage;
        private bool _isDtmDeveloperMode;
        private string _startPage;
        private string _webUiPackagePath;
        /// <summary>
        /// Read-only handle the package is opened on, shared for read and write so other handles
        /// may open the file meanwhile; kept so Dispose can close it after the package.
        /// </summary>
        private FileStream _fs;

        private bool _disposed;

        #endregion

        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public WebUiHostControl()
        {
            _webFrameId = Guid.NewGuid().ToString("D");

            InitializeComponent();

            _disposed = false;

            // Browser setup starts in the Loaded handler rather than here; Dispose removes this
            // handler.
            Wv2Browser.Loaded += OnWebView2ControlLoaded;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Both properties return the same wrapper, which stays null until Initialize creates it.
        /// </summary>
        public IDtmWebUiFunction DtmWebUiFunction => _dtmWebUiFunctionWrapper;

        public IDtmWebUiMessageEvents DtmWebUiMessageEvents => _dtmWebUiFunctionWrapper;

        public bool IsDtmDeveloperMode
        {
            get
            {
                return _isDtmDeveloperMode;
            }

            set
            {
                _isDtmDeveloperMode = value;
                // Setting the flag also shows or collapses DebugPanel.
                DebugPanel.Visibility = _isDtmDeveloperMode ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion

        #region Public methods

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Main Dispose method as implemented by Microsoft.
        /// </summary>
        /// <param name="disposing">
        /// True if managed object should be disposed as well. This must be
        /// false when called from a class destructor or true otherwise (normal case).
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                Trace("Dispose Browser");

                // Both unsubscribes must run before _dtmWebUiEvent is nulled below, since the
                // helpers use ?. and would do nothing afterwards.
                UnsubscribeAuditTrailUserNotificationEvent();

                UninitializeMessageHandling();

                Wv2Browser.Loaded -= OnWebView2ControlLoaded;

                lock (_lock)
                {
                    // Runs only while the browser process has not reported failure and a core
                    // exists; before initialization CoreWebView2 is null and nothing was attached
                    // to it.
                    if (!_webViewProcessFailed && Wv2Browser.CoreWebView2 != null)
                    {
                        Wv2Browser.CoreWebView2.WebResourceRequested -= OnWebResourceRequested;
                        Wv2Browser.CoreWebView2.ProcessFailed -= OnWebView2ProcessFailed;
                        // These names must match those used in Wv2Browser_NavigationCompleted and
                        // the JavascriptObjectName constants of WebDataConnector and WebTrace.
                        Wv2Browser.CoreWebView2?.RemoveHostObjectFromScript("PrivateDtmWebUiFunctionCallback");
                        Wv2Browser.CoreWebView2?.RemoveHostObjectFromScript("PrivateFdtWebDataConnector");
                        Wv2Browser.CoreWebView2?.RemoveHostObjectFromScript("PrivateFdtWebTrace");
                    }
                }

                Wv2Browser.CoreWebView2InitializationCompleted -= Wv2Browser_CoreWebView2InitializationCompleted;
                Wv2Browser.NavigationCompleted -= Wv2Browser_NavigationCompleted;
                Wv2Browser.Dispose();
                _dtmWebUiEvent = null;
                _dtmWebUiFunctionWrapper = null;
                // The package is closed before _fs, the stream it was opened on.
                _dtmWebUiPackage?.Close();
                _fs?.Dispose();
            }

            // With disposing false, only the flag is set.
            _disposed = true;
        }

        /// <summary>
        /// Must run before the Loaded handler navigates, because the resource handler reads
        /// _dtmWebUiPackage and NavigationCompleted exposes _dtmWebUiFunctionWrapper; a missing
        /// file, or one that is not a valid package, throws here and leaves the later fields unset.
        /// </summary>
        public void Initialize(string webUiPackagePath, string startPage, string dtmSystemTag, Guid dtmTypeId)
        {
            _dtmSystemTag = dtmSystemTag;
            _startPage = startPage;
            _webUiPackagePath = webUiPackagePath;
            _fs = new FileStream(webUiPackagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            _dtmWebUiPackage = Package.Open(_fs, FileMode.Open, FileAccess.Read);
            _dtmWebUiFunctionWrapper = new DtmWebUiFunctionWrapper(Wv2Browser);
        }

        public void SubscribeEvent(IDtmWebUiEvent dtmWebUiEvent)
        {
            // Stored first because both subscribe helpers use this field and do nothing while it
            // is null.
            _dtmWebUiEvent = dtmWebUiEvent;

            SubscribeAuditTrailUserNotificationEvent();

            InitializeMessageHandling();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Loaded can fire each time the control enters the visual tree, so the in-progress flag
        /// blocks overlapping runs and the CoreWebView2 null check makes runs after a successful
        /// setup do nothing; exceptions inside the try are caught and shown in a message box.
        /// </summary>
        private async void OnWebView2ControlLoaded(object sender, RoutedEventArgs e)
        {
            lock (_lock)
            {
                if (_initializeWebView2InProgress)
                {
                    return;
                }

                _initializeWebView2InProgress = true;
            }

            if (!(sender is Microsoft.Web.WebView2.Wpf.WebView2 webView2Control))
            {
                return;
            }

            lock (_lock)
            {
                if (_webViewProcessFailed)
                {
                    return;
                }
            }

            try
            {
                if (webView2Control.CoreWebView2 == null)
                {
                    var envOptions = new CoreWebView2EnvironmentOptions();

                    // Browser profile data goes to a DtmWebUiHost folder under
                    // LocalApplicationData; every instance of this control uses the same folder.
                    var userDataFolder = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "DtmWebUiHost");

                    // A null browser folder selects the installed WebView2 runtime.
                    CoreWebView2Environment environment = await CoreWebView2Environment.CreateAsync(null, userDataFolder, envOptions);

                    // Subscribed before EnsureCoreWebView2Async so the resource filter is in place
                    // before the Navigate below issues its first request.
                    webView2Control.CoreWebView2InitializationCompleted += Wv2Browser_CoreWebView2InitializationCompleted;

                    await webView2Control.EnsureCoreWebView2Async(environment);

                    // Turns off the browser's own right-click menu.
                    webView2Control.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;

                    webView2Control.NavigationCompleted += Wv2Browser_NavigationCompleted;

                    webView2Control.CoreWebView2.ProcessFailed += OnWebView2ProcessFailed;

                    // The host name needs no real server: the catch-all filter lets
                    // OnWebResourceRequested answer requests from the package.
                    webView2Control.CoreWebView2?.Navigate("https://localwebui/" + _startPage);
                    _webViewProcessFailed = false;

                    Trace($"Web page loaded [{_startPage}]");
                }
            }
            catch (Exception ex)
            {
                Trace($"WebView2 initialization failed [{ex.Message}]");
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK);
            }
            finally
            {
                lock (_lock)
                {
                    _initializeWebView2InProgress = false;
                }
            }
        }

        /// <summary>
        /// The "*" filter with context All routes every request the page makes through
        /// OnWebResourceRequested.
        /// </summary>
        private void Wv2Browser_CoreWebView2InitializationCompleted(object sender, System.EventArgs e)
        {
            if (!(sender is Microsoft.Web.WebView2.Wpf.WebView2 webView2Control))
            {
                return;
            }

            webView2Control.CoreWebView2.WebResourceRequested += OnWebResourceRequested;
            webView2Control.CoreWebView2.AddWebResourceRequestedFilter("*", CoreWebView2WebResourceContext.All);
        }

        private void OnWebResourceRequested(object sender, CoreWebView2WebResourceRequestedEventArgs args)
        {
            if (!(sender is CoreWebView2 coreWebView2))
            {
                return;
            }

            // AbsolutePath drops the scheme, host and query, so a request for /index.html?x=1 is
            // looked up as /index.html.
            var uri = new Uri(args.Request.Uri);
            var path = uri.AbsolutePath;

            // Checked before the package lookup and ignoring case, so the embedded script is
            // served even when the package holds a file at the same path.
            if (string.Compare(path, "/FDT_CommonFiles/WebDataConnector.js", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                // The content is read from the manifest resource named
                // <namespace>.JsResources.WebDataConnector.js in this assembly.
                args.Response = coreWebView2.Environment.CreateWebResourceResponse(
                    System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(this.GetType().Namespace + ".JsResources.WebDataConnector.js"),
                    200,
                    "OK",
                    "Content-Type: text/javascript");
                return;
            }

            Trace($"WebResourceRequested starting [{args.Request.Uri}]");
            var fileName = uri.AbsolutePath;

            {
                string mimeType = MimeTypeMap.GetMimeType(fileName);
                // Look up the resource part within the package.
                PackagePart resourcePart = this._dtmWebUiPackage.GetParts().FirstOrDefault(p => p.Uri.OriginalString == fileName);

                // Part URIs are matched by exact, case-sensitive string equality with the request
                // path; with no match, args.Response stays unset and WebView2 carries on with the
                // request itself.
                Stream resourceStream = resourcePart?.GetStream();
                if (resourceStream != null)
                {
                    // JavaScript is read into memory so its source-map reference can be inlined;
                    // other file types stream straight from the package part.
                    if (fileName.EndsWith(".js", StringComparison.OrdinalIgnoreCase))
                    {
                        // Open the stream for reading.
                        using (var streamReader = new StreamReader(resourceStream))
                        {
                            // Read the contents.
                            string jsContent = streamReader.ReadToEnd();

                            // Looking for the sourceMappingUrl.
                            var index = jsContent.LastIndexOf("//# sourceMappingURL=");

                            if (index != -1)
                            {
                                // Replace the sourceMappingUrl if it exists.
                                var sourceMappingUrl = jsContent.Substring(index + 21).Trim();

                                // The marker is 21 characters long, so the URL is whatever follows
                                // it, trimmed; the first part whose URI ends with it is used, e.g.
                                // app.js.map matches /scripts/app.js.map.
                                var sourceMappingPart = _dtmWebUiPackage.GetParts().FirstOrDefault(p => p.Uri.OriginalString.EndsWith(sourceMappingUrl));
                                Stream sourceMappingStream = sourceMappingPart?.GetStream();
                                if (sourceMappingStream != null)
                                {
                                    using (var streamReaderSourceMap = new StreamReader(sourceMappingStream))
                                    {
                                        var mapFileContent = streamReaderSourceMap.ReadToEnd();
                                        // The map is encoded as UTF-8 Base64 and placed in a data
                                        // URL, so the browser needs no second request to fetch it.
                                        var mapFileContentBase64 = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(mapFileContent));
                                        var newSourceMappingString = "//# sourceMappingURL=data:application/json;charset=utf-8;base64," + mapFileContentBase64;

                                        // Everything from the marker to the end of the file is
                                        // replaced, including any text after the URL.
                                        jsContent = jsContent.Substring(0, index) + newSourceMappingString;
                                    }
                                }
                            }

                            // The StreamReader disposes the part stream, so the response gets a
                            // new memory stream holding the rewritten text.
                            var jsResourceStream = new MemoryStream(Encoding.UTF8.GetBytes(jsContent));
                            args.Response = coreWebView2.Environment.CreateWebResourceResponse(jsResourceStream, 200, "OK", $"Content-Type: {mimeType}");
                        }
                    }
                    else
                    {
                        // The part stream itself is handed to the response.
                        args.Response = coreWebView2.Environment.CreateWebResourceResponse(resourceStream, 200, "OK", $"Content-Type: {mimeType}");
                    }
                }
            }

            Trace($"WebResourceRequested end [{args.Request.Uri}]");
        }

        private void Wv2Browser_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            if (!(sender is Microsoft.Web.WebView2.Wpf.WebView2 webView2Control))
            {
                return;
            }

            // Runs after every navigation, including Refresh, so the objects are added again and
            // the page receives the init message each time.
            webView2Control.CoreWebView2?.AddHostObjectToScript("PrivateDtmWebUiFunctionCallback", _dtmWebUiFunctionWrapper);
            webView2Control.CoreWebView2?.AddHostObjectToScript("PrivateFdtWebDataConnector", _dtmWebUiFunctionWrapper.WebDataConnector);
            webView2Control.CoreWebView2?.AddHostObjectToScript("PrivateFdtWebTrace", _dtmWebUiFunctionWrapper.WebTrace);

            // Must set the web frame GUID on the web page.
            webView2Control.CoreWebView2?.PostWebMessageAsJson(JsonConvert.SerializeObject(new
            {
                MessageId = "init",
                Parameter = _webFrameId
            }));

            _dtmWebUiFunctionWrapper.OnFrameInitialized(true); // Notify here, because Wv2Browser_CoreWebView2InitializationCompleted calls too early event handlers in host.
        }

        /// <summary>
        /// The flag is set under _lock, so later Loaded runs stop early and Dispose skips detaching
        /// from the core.
        /// </summary>
        private void OnWebView2ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
        {
            lock (_lock)
            {
                _webViewProcessFailed = true;
            }

            MessageBox.Show(e.ToString(), "Error", MessageBoxButton.OK);
        }

        #region Trace

        private static void Trace(string message)
        {
        }

        #endregion

        #region IUserNotification

        /// <summary>
        /// Blank ids or texts are dropped; a repeated id is queued again, and a later delete for
        /// that id removes every copy.
        /// </summary>
        private void AddConfirmationMessage(string id, string message)
        {
            lock (_confirmationMessagesLock)
            {
                if (string.IsNullOrWhiteSpace(id) || string.IsNullOrWhiteSpace(message))
                {
                    return;
                }

                _confirmationMessages.Enqueue(new Tuple<string, string>(id, message));
            }
        }

        /// <summary>
        /// Leaves the queue unchanged: it only publishes a delete event for the head's id, and the
        /// entry is removed when a matching DeleteDtmConfirmationMessageEventArgs reaches
        /// HandleDeleteDtmConfirmationMessageEvent; an empty queue publishes nothing.
        /// </summary>
        private void DeleteFirstConfirmationMessage()
        {
            var deletedMessageId = string.Empty;

            lock (_confirmationMessagesLock)
            {
                if (_confirmationMessages.Any())
                {
                    deletedMessageId = _confirmationMessages.First().Item1;
                }
            }

            if (!string.IsNullOrWhiteSpace(deletedMessageId))
            {
                PublishConfirmationMessageDeletedEvent(deletedMessageId);
            }
        }

        // Duration is 5s for up to 30 characters, from 30 to 200 characters 1s per 10 characters, 30s for above 200 characters.
        private double DetermineMessageDisplayDuration(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                return 5d;
            }

            var length = message.Length;

            if (length <= 30)
            {
                return 5d;
            }

            if (length >= 200)
            {
                return 30d;
            }

            // Example: 75 characters give (75 − 30) / 10 = 4.5, truncated to 4, so 5 + 4 + 1 = 10
            // s; 31 characters give 6 s and 199 give 22 s, so the clamps never apply in this
            // range.
            return Math.Min(Math.Max(5d + (int)((length - 30) / 10d) + 1, 5d), 30d);
        }

        private void DisplayNormalMessage(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                return;
            }

            // BeginInvoke queues the work on the application's UI thread, where WPF elements must
            // be touched, so this method can be called from another thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                var normalMessageContent = new TextBlock
                {
                    Text = message,
                    Padding = new Thickness(5d, 0, 5d, 0),
                    VerticalAlignment = VerticalAlignment.Center
                };

                // The newest message goes first; each block is removed after its own duration, and
                // the area collapses once the last block is gone.
                NormalMessageArea.Children.Insert(0, normalMessageContent);
                NormalMessageArea.Visibility = Visibility.Visible;

                await Task.Delay(TimeSpan.FromSeconds(DetermineMessageDisplayDuration(message)));

                NormalMessageArea.Children.Remove(normalMessageContent);
                NormalMessageArea.Visibility = NormalMessageArea.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }));
        }

        private void HandleAuditTrailUserNotificationEvent(AuditTrailUserNotificationEventArgs eventArgs)
        {
            // Confirmation notifications wait in the queue until deleted; other notifications show
            // for a time that grows with their length.
            if (eventArgs.NeedsConfirmation)
            {
                AddConfirmationMessage(eventArgs.MessageId, eventArgs.Message);
                UpdateConfirmationMessageArea();
            }
            else
            {
                DisplayNormalMessage(eventArgs.Message);
            }
        }

        private void HandleConfirmationClick(object sender, RoutedEventArgs e)
        {
            DeleteFirstConfirmationMessage();
            UpdateConfirmationMessageArea();
        }

        private void HandleConfirmationMessageClick(object sender, MouseButtonEventArgs e)
        {
            // Publishes a request, tagged with this DTM's system tag, to show its unconfirmed
            // messages.
            _dtmWebUiEvent?.Publish(new ShowUnconfirmedMessagesEventArgs(_dtmSystemTag));
        }

        private void HandleDeleteDtmConfirmationMessageEvent(DeleteDtmConfirmationMessageEventArgs eventArgs)
        {
            var dtmId = eventArgs.DtmId;
            var messageId = eventArgs.MessageId;

            // Events for another DTM (system tags compared ordinally) or without a message id are
            // ignored.
            if (string.IsNullOrWhiteSpace(dtmId) || !dtmId.Equals(_dtmSystemTag, StringComparison.Ordinal) ||
                string.IsNullOrWhiteSpace(messageId))
            {
                return;
            }

            lock (_confirmationMessagesLock)
            {
                // Rebuilds the queue without the entries whose id matches, keeping their order:
                // [a, b, a] with id a becomes [b].
                var messages = _confirmationMessages.ToList();
                _confirmationMessages.Clear();

                foreach (var message in messages)
                {
                    if (!messageId.Equals(message.Item1, StringComparison.Ordinal))
                    {
                        _confirmationMessages.Enqueue(message);
                    }
                }
            }

            UpdateConfirmationMessageArea();
        }

        private void HandleInitClick(object sender, RoutedEventArgs e)
        {
            _dtmWebUiFunctionWrapper.ReCallInitAsync();
        }

        private void HandleOpenLocalUiFolderClick(object sender, RoutedEventArgs e)
        {
            // Opens Explorer on the package's folder with the package file selected.
            Process.Start("explorer.exe", "/select, \"" + _webUiPackagePath + "\"");
        }

        private void HandleRefreshClick(object sender, RoutedEventArgs e)
        {
            // Reloads the start page; NavigationCompleted then adds the host objects again and
            // re-sends the frame id.
            Wv2Browser.CoreWebView2?.Navigate("https://localwebui/" + _startPage);
        }

        private void HandleSendConfirmationMessageClick(object sender, RoutedEventArgs e)
        {
            if (_dtmWebUiEvent != null)
            {
                var message = new AuditTrailUserNotificationEventArgs(string.Format("Confirmation message sent at {0}.", DateTime.Now), true);
                _dtmWebUiEvent.Publish(message);
            }
        }

        private void HandleSendNormalMessageClick(object sender, RoutedEventArgs e)
        {
            if (_dtmWebUiEvent != null)
            {
                var message = new AuditTrailUserNotificationEventArgs(string.Format("Normal message sent at {0}.", DateTime.Now), false);
                _dtmWebUiEvent.Publish(message);
            }
        }

        private void HandleShowDevToolsClick(object sender, RoutedEventArgs e)
        {
            Wv2Browser.CoreWebView2.OpenDevToolsWindow();
        }

        private void HandleShowIdentAreaChecked(object sender, RoutedEventArgs e)
        {
            // Has no effect until Initialize has created the wrapper.
            if (_dtmWebUiFunctionWrapper != null)
            {
                _dtmWebUiFunctionWrapper.ShowIdentArea = true;
            }
        }

        private void HandleShowIdentAreaUnchecked(object sender, RoutedEventArgs e)
        {
            if (_dtmWebUiFunctionWrapper != null)
            {
                _dtmWebUiFunctionWrapper.ShowIdentArea = false;
            }
        }

        /// <summary>
        /// Hidden keeps the area's layout space, unlike the Collapsed state that
        /// UpdateConfirmationMessageArea uses for the counter.
        /// </summary>
        private void HideConfirmationMessageArea()
        {
            ConfirmationMessageContent.Text = string.Empty;
            NumberOfConfirmationMessages.Text = string.Empty;
            NumberOfConfirmationMessages.Visibility = Visibility.Hidden;
            ConfirmationMessageArea.Visibility = Visibility.Hidden;
        }

        private void InitializeMessageHandling()
        {
            SubscribeDeleteDtmConfirmationMessageEvent();
        }

        private void PublishConfirmationMessageDeletedEvent(string messageId)
        {
            _dtmWebUiEvent?.Publish(new DeleteDtmConfirmationMessageEventArgs(_dtmSystemTag, messageId));
        }

        private void SubscribeAuditTrailUserNotificationEvent()
        {
            _dtmWebUiEvent?.Subscribe<AuditTrailUserNotificationEventArgs>(HandleAuditTrailUserNotificationEvent);
        }

        private void SubscribeDeleteDtmConfirmationMessageEvent()
        {
            _dtmWebUiEvent?.Subscribe<DeleteDtmConfirmationMessageEventArgs>(HandleDeleteDtmConfirmationMessageEvent);
        }

        private void UninitializeMessageHandling()
        {
            UnsubscribeDeleteDtmConfirmationMessageEvent();
        }

        private void UnsubscribeAuditTrailUserNotificationEvent()
        {
            _dtmWebUiEvent?.Unsubscribe<AuditTrailUserNotificationEventArgs>(HandleAuditTrailUserNotificationEvent);
        }

        private void UnsubscribeDeleteDtmConfirmationMessageEvent()
        {
            _dtmWebUiEvent?.Unsubscribe<DeleteDtmConfirmationMessageEventArgs>(HandleDeleteDtmConfirmationMessageEvent);
        }

        /// <summary>
        /// Shows the oldest unconfirmed message; the count appears only with two or more, e.g.
        /// three queued show 3, while one shows no number.
        /// </summary>
        private void UpdateConfirmationMessageArea()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The lock is taken inside the UI-thread callback, so the queue is read as it
                // stands when the callback runs, not when it was scheduled.
                lock (_confirmationMessagesLock)
                {
                    if (!_confirmationMessages.Any())
                    {
                        HideConfirmationMessageArea();
                        return;
                    }

                    var firstMessage = _confirmationMessages.First().Item2;
                    ConfirmationMessageContent.Text = !string.IsNullOrWhiteSpace(firstMessage) ? firstMessage : string.Empty;
                    var numberOfMessages = _confirmationMessages.Count;
                    NumberOfConfirmationMessages.Text = numberOfMessages > 1 ? numberOfMessages.ToString("D") : string.Empty;
                    NumberOfConfirmationMessages.Visibility = numberOfMessages > 1 ? Visibility.Visible : Visibility.Collapsed;
                    ConfirmationMessageArea.Visibility = Visibility.Visible;
                }
            }));
        }

        #endregion

        #endregion
    }
}
