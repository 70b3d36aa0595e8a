/*
 * Reports unhandled exceptions to the user and optionally saves a report folder. Each exception
 * event takes a screenshot and flattens the exception into _exceptionList. It then runs
 * DoReportDel on the main window's UI thread, which logs the exception and shows a reusable modal
 * dialog whose buttons copy the text to the clipboard, show details, or start report creation.
 * Report creation makes a timestamped folder and writes ExceptionInfo.txt. It then drives the
 * system info service one section at a time: CreateReport starts the highest-priority remaining
 * section, and OnTaskCompleted saves its result, clears its flag in _systemInfoSection and calls
 * CreateReport again until no flags remain. ICoreService.Create must run first, because it obtains
 * the system info service and attaches the event handlers everything else depends on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Callalor.DDP.BaseConfigLoader;
using Callalor.DDP.BaseUtils;
using Callalor.DDP.BaseUtils.ScreenshotHelper;
using Callalor.DDP.BaseUtils.Utils;
using Callalor.DDP.CoreServices.SystemInfoService;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using DesktopFrameManager = Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.Logging.EventSchema;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Callalor.DDP.CoreServices.ExceptionReportManager
{
    /// <summary>
    /// Stages of report generation held in _currentState. OnTaskCompleted acts only on the three
    /// Collecting values and on Cancelling; the Finished values are set after a section is saved,
    /// and Cancelled after the report folder has been deleted.
    /// </summary>
    public enum ReportingState
    {
        Idle,
        CollectingSystemInfo,
        SystemInfoFinished,
        CollectingProductInfo,
        ProductInfoFinished,
        CollectingFileInfo,
        FileInfoFinished,
        Cancelling,
        Cancelled
    }

    /// <summary>
    /// Instance state is shared between the display path (DoReport, DoReportDel) and the report
    /// path (DisplayCreateReportDialog, CreateReport, OnTaskCompleted); both format the same
    /// _exceptionList and _extraText through GetExceptionInfo.
    /// </summary>
    internal class ExceptionReportManager : ICoreService
    {
        #region Fields...
       
        /// <summary>
        /// Folder name pattern filled with the product name in SaveInformation, so a product name
        /// "Foo" gives the folder "Foo Error Reports".
        /// </summary>
        private const string _errorReportFolder = "{0} Error Reports";

        /// <summary>
        /// Worker thread for clipboard copies; the clipboard calls run on a separate thread set to
        /// STA, and the thread is joined for at most 5000 ms and then aborted and cleared.
        /// </summary>
        private Thread _copyClipBoardThread;
        /// <summary>
        /// True while DoReportDel has the modal exception dialog open; a report arriving in that
        /// time takes the first branch of DoReportDel instead of opening another dialog.
        /// </summary>
        private bool _displayingExceptionDialog;

        /// <summary>
        /// Snapshot of the exception shown in the open dialog; restored into _argumentException
        /// when a nested report arrives, so the dialog buttons keep referring to what is shown.
        /// </summary>
        private Exception _displayedArgumentException;
        /// <summary>
        /// Created once and reused by DoReportDel; also replaced by HandleUICultureChanged.
        /// </summary>
        private ExceptionDisplayDialog _displayedExceptionDialog;
        /// <summary>
        /// Snapshot of _exceptionList taken when the dialog opens; copied back when a nested report
        /// overwrites _exceptionList.
        /// </summary>
        private readonly List<Exception> _displayedExceptionList = new List<Exception>();
        /// <summary>
        /// Non-null only while DisplayCreateReportDialog shows the progress dialog; the progress
        /// and completion handlers test it before touching the UI.
        /// </summary>
        private ExceptionGenerateReportDialog _generateReportDialog;
        /// <summary>
        /// Lazily loaded cache used by GetExceptionReportTitle.
        /// </summary>
        private string _exceptionReportTitle = string.Empty;
        /// <summary>
        /// Folder of the current report; an empty value makes SaveInformation create a new
        /// timestamped folder, and DisplayCreateReportDialog resets it so each report gets its own
        /// folder.
        /// </summary>
        private string _informationTargetPath = string.Empty;
        /// <summary>
        /// Text handed to the clipboard threads, since ThreadStart passes no arguments.
        /// </summary>
        private string _infoString = string.Empty;
        /// <summary>
        /// Exception from the latest report event; dialog_DisplayDetails passes it on.
        /// </summary>
        private Exception _argumentException;
        /// <summary>
        /// Exception chain in report order, outermost first, formatted by GetExceptionInfo.
        /// </summary>
        private readonly List<Exception> _exceptionList = new List<Exception>();
        private string _extraText = string.Empty;

        /// <summary>
        /// Section results read from the service in OnTaskCompleted; SaveInformation writes an
        /// empty file when one is still null.
        /// </summary>
        private string _systemInfo;
        private string _productInfo;
        private string _fileInfo;

        private ReportingState _currentState;

        /// <summary>
        /// Exists only while OnReportException runs. That includes the modal dialog and any report
        /// started from it, so the screenshot can only be saved during that span.
        /// </summary>
        private ScreenshotHelper _screenshotHelper;
        #endregion

        /// <summary>
        /// Sections still to collect; OnTaskCompleted clears each flag after its section is saved,
        /// and report generation ends when it reaches SystemInfoNone.
        /// </summary>
        private SystemInfoSection _systemInfoSection = SystemInfoSection.SystemInfoNone;
        protected ISystemInfoService _systemInfoService;
        /// <summary>
        /// Starts signaled and is reset when the user asks to cancel.
        /// </summary>
        private readonly ManualResetEvent _visitStateEvent = new ManualResetEvent(true);
		
	#region ICoreService Member

        /// <summary>
        /// Detaches the three dialog handlers, drops the dialog, and unsubscribes from culture
        /// changes.
        /// </summary>
        void ICoreService.Destroy(CoreServiceDestroyInfo info)
        {
            if (_displayedExceptionDialog != null)
            {
                _displayedExceptionDialog.DisplayDetails -= dialog_DisplayDetails;
                _displayedExceptionDialog.CreateErrorReport -= dialog_CreateErrorReport;
                _displayedExceptionDialog.CopyToClipboard -= dialog_CopyToClipboard;
                _displayedExceptionDialog = null;
            }
            GlobalResourceManager.GetInstance().UICultureChanged -= HandleUICultureChanged;
        }

        /// <summary>
        /// Loads the system info service and subscribes to report events, service progress events
        /// and culture changes; the progress events drive the section sequence of the report path.
        /// </summary>
        void ICoreService.Create(CoreServiceCreateInfo info)
        {
            _systemInfoService = CoreServiceManager.GetInstance().LoadCoreService(SystemInfoService.SystemInfoService.GUID) 
                                    as ISystemInfoService;
            ExceptionReport.ReportExceptionEvent += OnReportException;
            _systemInfoService.ProgressCancelled += SystemInfoService_ProgressCancelled;
            _systemInfoService.ProgressComplete += SystemInfoService_ProgressComplete;
            _systemInfoService.ProgressStatus += SystemInfoService_ProgressStatus;
            GlobalResourceManager.GetInstance().UICultureChanged += HandleUICultureChanged;
        }

        #endregion

        #region internal Member
        protected ISystemInfoService systemInfoService
        {
            get { return _systemInfoService; }
            set { _systemInfoService = value; }
        }

        /// <summary>
        /// Shows the section picker; on OK it writes ExceptionInfo.txt and then saves only that,
        /// saves a screenshot, or runs the progress dialog while the service collects the chosen
        /// sections.
        /// </summary>
        public void DisplayCreateReportDialog()
        {
            ExceptionReportDialog dlg = new ExceptionReportDialog();

            DialogResult ResultOfDlg = dlg.ShowDialog();
            if (ResultOfDlg == DialogResult.OK)
            {
                // Clearing the path makes the following SaveInformation create a fresh folder
                // instead of reusing the previous report's folder.
                _informationTargetPath = string.Empty;
                _currentState = ReportingState.Idle;
                // The dialog is read before the reference is dropped; the chosen flags become the
                // working set that OnTaskCompleted reduces.
                _systemInfoSection = dlg.GetSystemInfoSection();

                dlg = null;

                //write a stream into exceptioninfo.txt
                SaveInformation(SystemInfoSection.SystemInfoException);

                // No extra section chosen: the report holds only ExceptionInfo.txt.
                if (_systemInfoSection == SystemInfoSection.SystemInfoNone)
                {
                    MessageBox.Show(ExceptionReportResourceManager.LoadString("SaveExceptionInfoDefault")
                                    + "\r\n" + _informationTargetPath, ExceptionReportResourceManager.BuildTitle(),
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                    
                }
                else if (_systemInfoSection == SystemInfoSection.SystemInfoScreenShot)
                {
                    // Reached only when the selection is exactly the screenshot flag; combinations
                    // fall to the else branch, where CreateReport saves the screenshot after the
                    // other sections.
                    SaveInformation(SystemInfoSection.SystemInfoScreenShot);
                    MessageBox.Show(ExceptionReportResourceManager.LoadString("SaveScreenshotDefault")
                                    + "\r\n" + _informationTargetPath, ExceptionReportResourceManager.BuildTitle(),
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // The dialog's TaskCompleted and cancel requests feed the same state machine
                    // as the service's events.
                    _generateReportDialog = new ExceptionGenerateReportDialog();
                    _generateReportDialog.SetTargetFolder(_informationTargetPath);
                    _generateReportDialog.AskForCancel += generateReportDialog_AskForCancel;
                    _generateReportDialog.TaskCompleted += OnTaskCompleted;

                    // One bar step per collected section; the screenshot is not counted. For
                    // example, Product|System|ScreenShot gives barCount 2.
                    int barCount = 0;
                    if ((_systemInfoSection & SystemInfoSection.SystemInfoProduct) != 0) barCount++;
                    if ((_systemInfoSection & SystemInfoSection.SystemInfoSystem) != 0) barCount++;
                    if ((_systemInfoSection & SystemInfoSection.SystemInfoFile) != 0) barCount++;
                    _generateReportDialog.SetBar1Properties(barCount);
                    
                    _generateReportDialog.SetProgress(0);

                    // Collection must start before ShowDialog, which blocks until the dialog
                    // closes; service events then advance the sequence while it is open.
                    CreateReport(_systemInfoSection);

                    DialogResult ShowResult = _generateReportDialog.ShowDialog();
                    // After a normal close, waits up to 2000 ms for the collector threads before
                    // disposing the dialog.
                    if (ShowResult != DialogResult.Cancel)
                        _systemInfoService.JoinWithCollectThreads(2000, false);                     

                    _generateReportDialog.Dispose();
                    _generateReportDialog = null;
                }
            }
        }
        #endregion

        #region Private Member

        /// <summary>
        /// Builds a new dialog with the handlers attached and keeps it only if it returns non-empty
        /// translated text; otherwise the current dialog stays in use.
        /// </summary>
        private void HandleUICultureChanged(object sender, UICultureChangedEventArgs args)
        {
            if (_displayedExceptionDialog != null)
            {
                ExceptionDisplayDialog dialog = new ExceptionDisplayDialog();
                SetExceptionDialogProperties(dialog);
                if (dialog.GetTranslatedText() != string.Empty)
                {
                    _displayedExceptionDialog = dialog;
                }
            }
        }


        /// <summary>
        /// The screenshot is taken first, before any dialog covers the screen. It is disposed only
        /// after DoReport returns, which happens after the modal dialog and any report started from
        /// it have closed.
        /// </summary>
        private void OnReportException(ExceptionReportEventArgs args)
        {
            _screenshotHelper = new ScreenshotHelper();
            _screenshotHelper.TakeScreenshot();
            _argumentException = args.Exception;
            _extraText = args.ExtraText;
            // Exact type match: subclasses of ExceptionListException go to the general overload.
            // The cast is needed because overload resolution uses the static type Exception.
            if (args.Exception.GetType() == typeof(ExceptionListException))
            {
                ExceptionListException exceptionListException = (ExceptionListException)args.Exception;
                DoReport(exceptionListException);
            }
            else
                DoReport(args.Exception);

            _screenshotHelper.Dispose();
            _screenshotHelper = null;
        }

        /// <summary>
        /// Signature of DoReportDel, used to marshal it through Control.Invoke.
        /// </summary>
        private delegate void DoReportDelegate(IntPtr mainWindowHandle,
                                              DesktopFrameManager.DesktopState desktopState);

        /// <summary>
        /// Flattens the InnerException chain, so A wrapping B wrapping C gives [A, B, C]. Invoke
        /// blocks until DoReportDel finishes on the UI thread; with no main window, or when already
        /// on the UI thread, it runs directly.
        /// </summary>
        protected void DoReport(Exception e)
        {
            _exceptionList.Clear();
            for (Exception exction = e; exction != null; exction = exction.InnerException)
            {
                _exceptionList.Add(exction);
            }
            DesktopFrameManager.DesktopState desktopState;
            IntPtr mainWindowHandle = GetMainWindowHandle(out desktopState);
            if (mainWindowHandle != IntPtr.Zero)
            {
                Control ctrl = Control.FromHandle(mainWindowHandle);
                if (ctrl.InvokeRequired)
                {
                    ctrl.Invoke(new DoReportDelegate(DoReportDel), new object[] { mainWindowHandle, desktopState });
                    return;
                }
            }
            DoReportDel(mainWindowHandle, desktopState);
        }

        /// <summary>
        /// Puts the list exception first and then each InnerList entry in order; the entries' own
        /// inner exceptions are not expanded. Marshalling is the same as the other overload.
        /// </summary>
        protected void DoReport(ExceptionListException e)
        {
            _exceptionList.Clear();
            _exceptionList.Add(e);
            foreach (Exception exctions in e.InnerList)
            {
                _exceptionList.Add(exctions);
            }
            DesktopFrameManager.DesktopState desktopState;
            IntPtr mainWindowHandle = GetMainWindowHandle(out desktopState);
            if (mainWindowHandle != IntPtr.Zero)
            {
                Control ctrl = Control.FromHandle(mainWindowHandle);
                if (ctrl.InvokeRequired)
                {
                    ctrl.Invoke(new DoReportDelegate(DoReportDel), new object[] { mainWindowHandle, desktopState });
                    return;
                }
            }
            DoReportDel(mainWindowHandle, desktopState);
        }

        /// <summary>
        /// Returns IntPtr.Zero and DesktopState.Unknown when no desktop frame manager is
        /// registered.
        /// </summary>
        private static IntPtr GetMainWindowHandle(out DesktopFrameManager.DesktopState desktopState)
        {
            IntPtr mainWindowHandle = IntPtr.Zero;
            desktopState = DesktopFrameManager.DesktopState.Unknown;
            IDesktopFrameManager desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManager.DesktopFrameManagerService.GUID) as IDesktopFrameManager;
            if (desktopFrameManager != null)
            {
                mainWindowHandle = desktopFrameManager.Hwnd;
                desktopState = desktopFrameManager.DesktopState;
            }
            return mainWindowHandle;
        }

        /// <summary>
        /// Yields an owner only when the handle maps to a managed Form; otherwise null is passed to
        /// ShowDialog.
        /// </summary>
        private static IWin32Window GetMainForm(IntPtr mainWindowHandle)
        {
            IWin32Window mainForm = null;
            {
                if (mainWindowHandle != IntPtr.Zero)
                {
                    Form form = Control.FromHandle(mainWindowHandle) as Form;
                    if (form != null)
                    {
                        mainForm = form;
                    }
                }
            }
            return mainForm;
        }


        /// <summary>
        /// Errors from the whole report flow are shown in a message box instead of escaping the
        /// dialog's event.
        /// </summary>
        private void dialog_CreateErrorReport(object sender, EventArgs e)
        {
            try
            {
                DisplayCreateReportDialog();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, GetExceptionReportTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// copy=true asks the clipboard to keep the data after the process exits; it tries 5 times,
        /// 100 ms apart, and any failure is ignored.
        /// </summary>
        private void CopyClipboardPermanent()
        {
            try
            {
                Clipboard.SetDataObject(_infoString, true, 5, 100);
            }
            catch { }
        }

        /// <summary>
        /// copy=false leaves the data owned by this process; only ExternalException is ignored.
        /// </summary>
        private void CopyClipboardTemporary()
        {
            try
            {
                Clipboard.SetDataObject(_infoString, false, 5, 100);
            }
            catch (ExternalException) { } //can be caused by a termination of the clibboard provider app
        }

        /// <summary>
        /// The text is built on the calling thread; the copy runs on an STA thread because the
        /// Windows Forms clipboard requires that apartment. After a join of up to 5000 ms, the
        /// finally block aborts and clears the thread whether or not it finished.
        /// </summary>
        private void dialog_CopyToClipboard(object sender, EventArgs e)
        {
            try
            {
                _infoString = GetExceptionInfo();
                _copyClipBoardThread = new Thread(new ThreadStart(CopyClipboardPermanent));
                _copyClipBoardThread.SetApartmentState(ApartmentState.STA);
                _copyClipBoardThread.Name = "CopyClipboardPermanent";
                _copyClipBoardThread.Start();
                _copyClipBoardThread.Join(5000);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, GetExceptionReportTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (_copyClipBoardThread != null)
                {
                    _copyClipBoardThread.Abort();
                    _copyClipBoardThread = null;
                }
            }
        }

        /// <summary>
        /// Forwards the latest reported exception, the application title and the extra text to
        /// BaseConfigLoader.DoReport.
        /// </summary>
        private void dialog_DisplayDetails(object sender, EventArgs e)
        {
            try
            {
                if (_argumentException != null)
                {
                    string title = ExceptionReportResourceManager.BuildTitle();
                    BaseConfigLoader.BaseConfigLoader.DoReport(_argumentException, title, _extraText);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, GetExceptionReportTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// An empty or null resource value is not cached, so it is looked up again on every call.
        /// </summary>
        private string GetExceptionReportTitle()
        {
            if (string.IsNullOrEmpty(_exceptionReportTitle))
            {
                _exceptionReportTitle = ExceptionReportResourceManager.LoadString("ExceptionReportTitle");
            }
            return _exceptionReportTitle;
        }

        /// <summary>
        /// Starts at most one section per call, in the priority order System, Product, File,
        /// ScreenShot. For example, System|Product|ScreenShot starts System; after completion
        /// Product|ScreenShot starts Product; then ScreenShot alone saves the image, completes the
        /// dialog and returns to Idle.
        /// </summary>
        private void CreateReport(SystemInfoSection currentSection)
        {
            // Keeps the working set in line with the argument when a different set is passed.
            if (_systemInfoSection != currentSection)
                _systemInfoSection = currentSection;

            if ((currentSection & SystemInfoSection.SystemInfoSystem) != 0)
            {
                _currentState = ReportingState.CollectingSystemInfo;
                _systemInfoService.CollectInfo(SystemInfoSection.SystemInfoSystem);
                // Returns without waiting; OnTaskCompleted, raised by the service or dialog,
                // continues the sequence.
                return;
            }
            else if ((currentSection & SystemInfoSection.SystemInfoProduct) != 0)
            {
                _currentState = ReportingState.CollectingProductInfo;
                _systemInfoService.CollectInfo(SystemInfoSection.SystemInfoProduct);
                return;
            }
            else if ((currentSection & SystemInfoSection.SystemInfoFile) != 0)
            {
                _currentState = ReportingState.CollectingFileInfo;
                _systemInfoService.CollectInfo(SystemInfoSection.SystemInfoFile);
                return;
            }
            else if ((currentSection & SystemInfoSection.SystemInfoScreenShot) != 0)
            {
                // Reached only once every collected section's flag has been cleared, so the
                // screenshot is always the last step.
                SaveInformation(SystemInfoSection.SystemInfoScreenShot);
                if (_generateReportDialog != null)
                {
                    _generateReportDialog.OnComplete();
                }
                _currentState = ReportingState.Idle;
                return;
            }
        }

        /// <summary>
        /// Attaches the three button handlers; a null dialog is ignored.
        /// </summary>
        private void SetExceptionDialogProperties(ExceptionDisplayDialog dlg)
        {
            if (dlg != null)
            {
                dlg.DisplayDetails += dialog_DisplayDetails;
                dlg.CreateErrorReport += dialog_CreateErrorReport;
                dlg.CopyToClipboard += dialog_CopyToClipboard;
            }
        }

        /// <summary>
        /// Sends the formatted exception chain to the logging event schema with an "Exception:"
        /// prefix.
        /// </summary>
        private void FireLogEvent()
        {
            string infoString = GetExceptionInfo();
            ErrorMessageEvent.Raise("Exception: " + Environment.NewLine + infoString, 0, "");
        }

        /// <summary>
        /// Shows the current report on the UI thread. If a dialog is already open, the new
        /// exception is logged and reported by message box, and the displayed state is put back.
        /// Otherwise the exception is logged and, unless running in the tray without a window,
        /// shown in the reusable modal dialog.
        /// </summary>
        private void DoReportDel(IntPtr mainWindowHandle,
                                 DesktopFrameManager.DesktopState desktopState)
        {
            if (_displayingExceptionDialog)
            {
                // Formatted before the restore below, so this text and the log describe the newly
                // reported exception.
                _infoString = GetExceptionInfo();
                Trace.WriteLine("Exception: " + Environment.NewLine + _infoString);
                FireLogEvent();
                _exceptionList.Clear();
                _exceptionList.AddRange(_displayedExceptionList);
                _argumentException = _displayedArgumentException;
                // A description mentioning ExceptionDisplayDialog, for example in a stack trace,
                // marks a failure raised from the dialog itself; any other nested error is shown
                // in a plain message box and the dialog stays open.
                if (_infoString.IndexOf("ExceptionDisplayDialog") < 0)
                {
                    MessageBox.Show(_infoString,
                                GetExceptionReportTitle(),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                }
                if (_infoString.IndexOf("ExceptionDisplayDialog") >= 0)
                {
                    // Formatted after the restore, so this now describes the exception shown in
                    // the dialog, combined with the latest extra text.
                    _infoString = GetExceptionInfo();
                    Trace.WriteLine("Exception: " + Environment.NewLine + _infoString);
                    // The failing dialog is closed and its exception details are moved to the
                    // clipboard instead.
                    _displayedExceptionDialog.Close();
                    string title = GetExceptionReportTitle();
                    string infoLine = ExceptionReportResourceManager.LoadString("ExceptionReportDataInClipboard");
                    bool copied = true;
                    try
                    {
                        _copyClipBoardThread = new Thread(new ThreadStart(CopyClipboardTemporary));
                        _copyClipBoardThread.SetApartmentState(ApartmentState.STA);
                        _copyClipBoardThread.Name = "CopyClipboardTemporary";
                        _copyClipBoardThread.Start();
                        _copyClipBoardThread.Join(5000);
                    }
                    catch
                    {
                        // Only a failure to create, start or join the thread ends up here;
                        // clipboard errors inside CopyClipboardTemporary are caught there, and a
                        // join timeout still counts as copied.
                        copied = false;
                    }
                    finally
                    {
                        if (_copyClipBoardThread != null)
                        {
                            _copyClipBoardThread.Abort();
                            _copyClipBoardThread = null;
                        }
                    }
                    if (copied)
                    {
                        // After a copy, the box shows just the message and a hint that the details
                        // are on the clipboard; otherwise the full text is shown.
                        MessageBox.Show(_displayedArgumentException.Message + Environment.NewLine + Environment.NewLine + infoLine,
                                   title,
                                   MessageBoxButtons.OK,
                                   MessageBoxIcon.Error);
                    }
                    else
                    {
                        MessageBox.Show(_infoString,
                                   title,
                                   MessageBoxButtons.OK,
                                   MessageBoxIcon.Error);
                    }
                }
                return;
            }

            // The exception is logged even when no dialog follows.
            FireLogEvent();

            // In tray mode without a main window, the exception is only logged.
            if ((desktopState & DesktopFrameManager.DesktopState.ShowInSystemTray) == DesktopFrameManager.DesktopState.ShowInSystemTray && mainWindowHandle == IntPtr.Zero)
            {
                return;
            }
            // The flag and snapshots are set before ShowDialog, because reports raised from the
            // dialog's message loop reenter this method.
            _displayingExceptionDialog = true;
            _displayedArgumentException = _argumentException;
            _displayedExceptionList.Clear();
            _displayedExceptionList.AddRange(_exceptionList);
            try
            {
                // The dialog is created once and reused; ShowDialog is modal, so the
                // _displayingExceptionDialog flag stays set while the dialog is open.
                if (_displayedExceptionDialog == null)
                {
                    _displayedExceptionDialog = new ExceptionDisplayDialog();
                    SetExceptionDialogProperties(_displayedExceptionDialog);
                }
                
                // Extra text is refreshed on every report because the dialog instance is reused.
                _displayedExceptionDialog.SetExtraText(_extraText);
                _displayedExceptionDialog.ShowDialog(GetMainForm(mainWindowHandle));
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, GetExceptionReportTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Cleared even when ShowDialog throws, so later reports open the dialog again.
                _displayingExceptionDialog = false;
            }
        }

        /// <summary>
        /// Writes one section of the report into the current report folder, creating that folder on
        /// first use; failures are shown in a message box and not rethrown.
        /// </summary>
        private void SaveInformation(SystemInfoSection section)
        {
            try
            {
                if (_informationTargetPath == string.Empty)
                {
                    IConfigurationFileManager configurationFileManager
                      = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
                    string rootDir;
                    // Without a configuration manager, the base is LocalApplicationData\Logs,
                    // created if missing; otherwise it is the user's Personal folder, checked
                    // through the manager.
                    if (configurationFileManager == null)
                    {
                        rootDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        rootDir = Path.Combine(rootDir, "Logs");
                        DirectoryInfo xx = new DirectoryInfo(rootDir);
                        if (!xx.Exists)
                            Directory.CreateDirectory(rootDir);
                    }
                    else
                    {
                        rootDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        configurationFileManager.CheckAndCreateValidDirectory(rootDir);
                    }
                    // Folder stamp: year, then month, day, hour, minute and second padded to two
                    // digits, so month 4 and minute 5 appear as "04" and "05".
                    DateTime localTime = DateTime.Now;
                    string localTimeString = string.Format("ErrorReportFrom_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}",
                                                           localTime.Year,
                                                           localTime.Month,
                                                           localTime.Day,
                                                           localTime.Hour,
                                                           localTime.Minute,
                                                           localTime.Second);

                    //Try to get the Product name.
                    string productName = "ProductName";

                    // The name starts as the literal "ProductName", is replaced by the branding
                    // service's value, and then by the desktop frame manager's ApplicationName,
                    // which wins when both exist.
                    IBrandingManagerService brandingService
                       = CoreServiceManager.GetInstance().GetCoreService("{77DCA585-42A4-43be-937D-2659B66C7F11}") as IBrandingManagerService;
                    if (brandingService != null)
                    {
                        productName = brandingService.GetString("ProductName");
                    }

                    //Get an updated product name
                    
                    IDesktopFrameManager desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManager.DesktopFrameManagerService.GUID) as IDesktopFrameManager;
                    if (desktopFrameManager != null)
                    {
                            productName = desktopFrameManager.ApplicationName;
                    }

                    //generate directory name
                    string rootFolder = string.Format(_errorReportFolder, productName);
                    string dirName = Path.Combine(rootDir, rootFolder);
                    // CreateDirectory succeeds when the folder exists; two reports made in the
                    // same second share a folder, and the second overwrites the first one's files.
                    Directory.CreateDirectory(dirName);
                    dirName = Path.Combine(dirName, localTimeString);
                    Directory.CreateDirectory(dirName);
                    // Set only after both folders exist; if any earlier step throws, the path
                    // stays empty and the next call tries again.
                    _informationTargetPath = dirName;
                }
                // Each section writes a fixed file name, overwriting an existing file; product,
                // system and file sections still create an empty file when their text is null.
                switch (section)
                {
                    case SystemInfoSection.SystemInfoException:
                        // A localized heading line, then the same formatted chain used for the
                        // clipboard and log.
                        StreamWriter streamException = new StreamWriter(Path.Combine(_informationTargetPath, "ExceptionInfo.txt"));
                        try
                        {
                            streamException.WriteLine(ExceptionReportResourceManager.LoadString("ExceptionDetails"));
                            streamException.Write(GetExceptionInfo());
                        }
                        finally
                        {
                            if (null != streamException)
                                streamException.Dispose();
                        }
                        break;
                    case SystemInfoSection.SystemInfoProduct:
                        StreamWriter streamProduct = new StreamWriter(Path.Combine(_informationTargetPath, "ProductInfo.txt"));
                        try
                        {
                            if (_productInfo != null)
                            {
                                streamProduct.Write(_productInfo);
                            }
                        }
                        finally
                        {
                            if (null != streamProduct)
                                streamProduct.Dispose();
                        }
                        break;
                    case SystemInfoSection.SystemInfoSystem:
                        StreamWriter streamSystem = new StreamWriter(Path.Combine(_informationTargetPath, "SystemInfo.txt"));
                        try
                        {
                            if (_systemInfo != null)
                            {
                                streamSystem.Write(_systemInfo);
                            }
                        }
                        finally
                        {
                            if (null != streamSystem)
                                streamSystem.Dispose();
                        }
                        break;
                    case SystemInfoSection.SystemInfoFile:
                        StreamWriter streamFile = new StreamWriter(Path.Combine(_informationTargetPath, "FileInfo.txt"));
                        try
                        {
                            if (_fileInfo != null)
                            {
                                streamFile.Write(_fileInfo);
                            }
                        }
                        finally
                        {
                            if (null != streamFile)
                                streamFile.Dispose();
                        }
                        break;
                    // Saves JPEG only while the screenshot helper exists, during
                    // OnReportException; at other times nothing is written.
                    case SystemInfoSection.SystemInfoScreenShot:
                        if (_screenshotHelper != null)
                        {
                            Bitmap theImage = _screenshotHelper.GetImage();

                            if (theImage != null)
                            {
                                string theReportPath = Path.Combine(_informationTargetPath, "ScreenShot.jpg");
                                theImage.Save(theReportPath, ImageFormat.Jpeg);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exc)
            {
                // Callers continue after this, so a following success message may show an empty or
                // partial path.
                MessageBox.Show(exc.Message, GetExceptionReportTitle(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Requests cancellation: the next progress callback sets e.Cancel, and the next completion
        /// deletes the report folder.
        /// </summary>
        private void generateReportDialog_AskForCancel(object sender, EventArgs e)
        {
            _visitStateEvent.Reset();
            if (_currentState != ReportingState.Cancelling)
            {
                _currentState = ReportingState.Cancelling;                
            }
        }

        /// <summary>
        /// Asks the service to cancel when the user is cancelling or the progress dialog is gone,
        /// disposed or hidden; otherwise it labels the bar with the section name and passes on the
        /// percentage.
        /// </summary>
        private void SystemInfoService_ProgressStatus(object sender, ProgressEventArgs e)
        {
            if (_currentState == ReportingState.Cancelling || _generateReportDialog == null || _generateReportDialog.IsDisposed || !_generateReportDialog.Visible)
            {
                e.Cancel = true;
                return;
            }

            ExceptionGenerateReportDialog theDialog = _generateReportDialog;
            if (theDialog != null)
            {
                if (e.CurrentSection == SystemInfoSection.SystemInfoSystem)
                {
                    theDialog.SetProgressBarLabel("SystemInfo");
                }
                else if (e.CurrentSection == SystemInfoSection.SystemInfoProduct)
                {
                    theDialog.SetProgressBarLabel("ProductInfo");
                }
                else if (e.CurrentSection == SystemInfoSection.SystemInfoFile)
                {
                    theDialog.SetProgressBarLabel("FileInfo");
                }
                theDialog.SetProgress(e.Percentage);
            }
        }

        /// <summary>
        /// Single formatter for the clipboard, log, message boxes and ExceptionInfo.txt.
        /// </summary>
        private string GetExceptionInfo()
        {
            return ExceptionFormatHelper.GetExceptionDescription(_exceptionList, _extraText);
        }

        /// <summary>
        /// Advances the per-section bar and fills the current bar once a section is saved.
        /// </summary>
        private void ChangeReportDialogState()
        {
            if (_generateReportDialog != null && !_generateReportDialog.IsDisposed)
            {
                _generateReportDialog.IncreaseProgressBar1();
                _generateReportDialog.SetProgress(1);
            }
        }

        private void CallReportDialogOnComplete()
        {
            if (_generateReportDialog != null && !_generateReportDialog.IsDisposed)
            {
                _generateReportDialog.OnComplete();
            }
        }

        /// <summary>
        /// Reached from both the service's ProgressComplete and the dialog's TaskCompleted. States
        /// other than Cancelling and the three Collecting values are ignored.
        /// </summary>
        private void OnTaskCompleted(object sender, EventArgs e)
        {
            if (_currentState == ReportingState.Cancelling)
            {
                // Deletes the partial report folder and marks the state Cancelled.
                SystemInfoService_ProgressCancelled(this, new EventArgs());
                return;
            }
            else if (_currentState == ReportingState.CollectingProductInfo)
            {
                // Result is read from the service and written to disk before the flag is cleared.
                _productInfo = _systemInfoService.GetInfoString(SystemInfoSection.SystemInfoProduct);
                SaveInformation(SystemInfoSection.SystemInfoProduct);
                ChangeReportDialogState();
                _currentState = ReportingState.ProductInfoFinished;
                // Clears the finished section; for example Product|File becomes File, which
                // CreateReport starts next, and SystemInfoNone ends the dialog instead.
                _systemInfoSection &= ~(SystemInfoSection.SystemInfoProduct);

                if (_systemInfoSection != SystemInfoSection.SystemInfoNone)
                    CreateReport(_systemInfoSection);
                else
                    CallReportDialogOnComplete();
                return;
            }
            else if (_currentState == ReportingState.CollectingSystemInfo)
            {
                _systemInfo = _systemInfoService.GetInfoString(SystemInfoSection.SystemInfoSystem);
                SaveInformation(SystemInfoSection.SystemInfoSystem);
                ChangeReportDialogState();
                _currentState = ReportingState.SystemInfoFinished;
                // Same clearing step for System; System|Product becomes Product.
                _systemInfoSection &= ~(SystemInfoSection.SystemInfoSystem);

                if (_systemInfoSection != SystemInfoSection.SystemInfoNone)
                    CreateReport(_systemInfoSection);
                else
                    CallReportDialogOnComplete();
                return;
            }
            else if (_currentState == ReportingState.CollectingFileInfo)
            {
                _fileInfo = _systemInfoService.GetInfoString(SystemInfoSection.SystemInfoFile);
                SaveInformation(SystemInfoSection.SystemInfoFile);
                if (_generateReportDialog != null && !_generateReportDialog.IsDisposed)
                {
                    _generateReportDialog.IncreaseProgressBar1();
                    // The file bar is set to half and then full, so it visibly passes through the
                    // midpoint.
                    _generateReportDialog.SetProgress(0.5f);
                    _generateReportDialog.SetProgress(1);
                }
                _currentState = ReportingState.FileInfoFinished;
                // File is the last collected section, so usually only the screenshot flag can
                // remain here.
                _systemInfoSection &= ~(SystemInfoSection.SystemInfoFile);

                if (_systemInfoSection != SystemInfoSection.SystemInfoNone)
                    CreateReport(_systemInfoSection);
                else
                    CallReportDialogOnComplete();
                return;
            }
        }

        /// <summary>
        /// Service completion and dialog completion share one handler.
        /// </summary>
        private void SystemInfoService_ProgressComplete(object sender, EventArgs e)
        {
            OnTaskCompleted(sender, e);
        }

        /// <summary>
        /// Deletes the whole report folder recursively; only IOException is caught and traced, and
        /// the state becomes Cancelled whether or not the delete ran.
        /// </summary>
        private void SystemInfoService_ProgressCancelled(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(_informationTargetPath))
                {
                    if (Directory.Exists(_informationTargetPath))
                    {
                        DirectoryInfo theDir = new DirectoryInfo(_informationTargetPath);
                        theDir.Delete(true);
                    }
                }
            }
            catch (IOException ioExc)
            {
                Trace.WriteLine("Exception in module " + GetType() + ":" + ioExc);
            }

            _currentState = ReportingState.Cancelled;
        }

        #endregion      
    }
}
