namespace MelmeNix.Application.Services
{
    using MelmeNix.Application.FoundationObjects;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Runtime;
    using MelmeNix.Runtime.Callbacks;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.IO.Pipes;
    using System.Linq;
    using System.Security.Principal;
    using System.Threading;

    /// <summary>
    /// This class is an implementation of INamedPipesManager which used to manage the NamedPipes in current FrameApp.
    /// </summary>
    [Export(typeof(INamedPipesManager))]
    public sealed class NamedPipesManager : INamedPipesManager
    {
        #region Private fields

        /// <summary>
        /// The prfix of the pipe name.
        /// </summary>
        private const string PipePrefix = @"\\.\pipe\";

        /// <summary>
        /// The name of this application.
        /// </summary>
        private const string ApplicationName = @"fdtCONTAINER";

        /// <summary>
        /// The marshal interface.
        /// </summary>
        private readonly IMarshal _marshal;

        /// <summary>
        /// Exception handling service.
        /// </summary>
        private readonly IExceptionService _exceptionService;

        /// <summary>
        /// The desktop frame manager.
        /// </summary>
        private readonly IDesktopFrameManager _desktopFrameManager;

        /// <summary>
        /// To record whether the server was runing or not.
        /// </summary>
        private bool _isServerRunning;

        /// <summary>
        /// This event is used to stop the server thread without it get aborted.
        /// </summary>
        private ManualResetEvent _stopEvent;

        #endregion

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        [ImportingConstructor]
        public NamedPipesManager(IMarshal marshal, IExceptionService exceptionService, IDesktopFrameManager desktopFrameManager)
        {
            _marshal = marshal;
            _exceptionService = exceptionService;
            _desktopFrameManager = desktopFrameManager;
            _stopEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// Gets or sets the ProjectService object.
        /// </summary>
        [Import]
        public IProjectService ProjectService
        {
            get;
            set;
        }

        /// <summary>
        /// The log event listener.
        /// </summary>
        [Import("LogEventListener")]
        private ILogEventListener _logEventListener;
        /// <summary>
        /// Gets or sets the server thread.
        /// </summary>
        /// <value>The server thread.</value>
        private Thread ServerThread
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the server stream.
        /// </summary>
        /// <value>The server stream.</value>
        private NamedPipeServerStream ServerStream
        {
            get;
            set;
        }

        private static string GetPipeNameByProjectFile(string filePath)
        {
            // The volume separator is replaced because a colon is not allowed in a pipe name, so
            // "C:\P\a.prj" for user "bob" gives "fdtCONTAINER_bob_C_\P\a.prj".
            var newName = filePath.Replace(Path.VolumeSeparatorChar.ToString(CultureInfo.InvariantCulture), "_");
            var user = Environment.UserName;
            // Doubled backslashes are collapsed so that names built from paths written either way
            // compare equal against the enumerated pipe list.
            var pipeName = string.Format("{0}_{1}_{2}", ApplicationName, user, newName).Replace(@"\\", @"\");
            return pipeName;
        }

        /// <summary>
        /// Returns the plain pipe name if free, else the name suffixed with this process id, else
        /// an empty string when both are taken.
        /// </summary>
        public string GenerateNamedPipeByProjectFilePath(string filePath)
        {
            var pipeName = GetPipeNameByProjectFile(filePath);
            bool isThrowException;
            var existedNamePipes = GetExistedNamePipes(out isThrowException);

            // In some extreme conditions, such as MaxUserPort and TCPTimedWaitDelay settings, the File.Exists method might throw an exception.
            if (null == existedNamePipes || isThrowException)
            {
                return pipeName;
            }

            var pipeNames = existedNamePipes as string[] ?? existedNamePipes.ToArray();
            // The pipe list is compared with the prefix because enumerated entries carry the full
            // "\\.\pipe\" path, and this comparison is case sensitive.
            if (pipeNames.Any(pipe => pipe == (PipePrefix + pipeName)))
            {
                pipeName = string.Format("{0}_{1}", pipeName, Process.GetCurrentProcess().Id);
            }

            if (pipeNames.Any(pipe => pipe == (PipePrefix + pipeName)))
            {
                return string.Empty;
            }

            return pipeName;
        }

        /// <summary>
        /// Finds the pipe that another instance opened for this project file, returning its bare
        /// name or an empty string when none matches.
        /// </summary>
        public string DiscoverMatchedNamedPipeByProjectFilePath(string filePath)
        {
            var pipeName = GetPipeNameByProjectFile(filePath);
            bool isExceptionThrown;
            var namePipes = GetExistedNamePipes(out isExceptionThrown);

            // In some extreme conditions, such as MaxUserPort and TCPTimedWaitDelay settings, the File.Exists method might throw an exception.
            if (null == namePipes || isExceptionThrown)
            {
                if (string.IsNullOrEmpty(this.ProjectService.CurrentProject))
                {
                    return string.Empty;
                }

                if (!this.ProjectService.CurrentProject.Equals(filePath))
                {
                    return string.Empty;
                }

                return GetPipeNameByProjectFile(filePath);
            }

            var pipeNames = namePipes as string[] ?? namePipes.ToArray();

            // Add '\\.\pipe\' prefix because the pipe file name always likes '\\.\pipe\$FileName'
            if (pipeNames.Any(pipe => string.Equals(pipe, PipePrefix + pipeName, StringComparison.InvariantCultureIgnoreCase)))
            {
                return pipeName;
            }

            // The prefix match also accepts a name suffixed with a process id, as made by
            // GenerateNamedPipeByProjectFilePath; the first such entry wins.
            var fileName = pipeNames.FirstOrDefault(pipe => pipe.StartsWith(PipePrefix + pipeName));
            if (null == fileName)
            {
                return string.Empty;
            }

            return fileName.Replace(PipePrefix, string.Empty);
        }

        /// <summary>
        /// Enumerates existing pipes as files under the pipe namespace; only ArgumentException is
        /// caught and logged, other exceptions reach the caller.
        /// </summary>
        private IEnumerable<string> GetExistedNamePipes(out bool isThrowException)
        {
            try
            {
                isThrowException = false;
                return Directory.GetFiles(PipePrefix);
            }
            catch (ArgumentException argumentException)
            {
                isThrowException = true;
                var exceptionEvent = new LogEvent
                {
                    Message = argumentException.Message,
                    Type = (LogEventTypeEnum)LogEventTypeCustomEnum.Error,
                    Source = argumentException.Source
                };

                this._logEventListener.LogEvent(exceptionEvent);

                return null;
            }
        }

        /// <summary>
        /// Returns false if a server is already running or creation throws; a stale stream from an
        /// earlier call is closed before a new one is made.
        /// </summary>
        public bool CreatePipe(string pipeName)
        {
            try
            {
                if (this._isServerRunning)
                {
                    return false;
                }

                if (this.ServerStream != null)
                {
                    this.ServerStream.Close();
                    this.ServerStream = null;
                }

                // Allows a single server instance, so a second instance creating the same name
                // fails and CreatePipe returns false.
                this.ServerStream = new NamedPipeServerStream(
                    pipeName,
                    PipeDirection.InOut,
                    1,
                    PipeTransmissionMode.Message,
                    PipeOptions.Asynchronous);

                _isServerRunning = true;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Expects CreatePipe to have set ServerStream first; the loop dereferences it without a
        /// null check.
        /// </summary>
        public void StartServer()
        {
            _isServerRunning = true;
            _stopEvent.Reset();
            ServerThread = new Thread(ServerStreamLoop)
            {
                Name = @"Project Mornitoring Thread",
                IsBackground = true
            };

            // Runs as a background thread so it never keeps the process alive on exit.
            ServerThread.SetApartmentState(ApartmentState.STA);
            ServerThread.Start();
        }

        /// <summary>
        /// The stream is closed before the thread is stopped so a pending wait for a connection
        /// ends with ObjectDisposedException, which the callback ignores.
        /// </summary>
        public void StopServer()
        {
            _isServerRunning = false;

            if (ServerStream != null)
            {
                ServerStream.Close();
            }

            AbortServerThread();
        }

        /// <summary>
        /// Aborts the server thread.
        /// </summary>
        private void AbortServerThread()
        {
            // StopServer has already cleared the running flag, so after it this block is skipped
            // and the thread is not joined.
            if (_isServerRunning)
            {
                _isServerRunning = false;
                _stopEvent.Set();
                // The join is bounded to 30 seconds so shutdown cannot hang on a stuck loop.
                ServerThread.Join(TimeSpan.FromSeconds(30));
            }

            ServerThread = null;
        }

        /// <summary>
        /// The main task of the server thread.
        /// </summary>
        private void ServerStreamLoop()
        {
            var hadBeginWaitForConnection = false;
            while (_isServerRunning)
            {
                try
                {
                    if (!hadBeginWaitForConnection)
                    {
                        hadBeginWaitForConnection = true;
                        // Only one asynchronous wait may be pending at a time, so the flag is
                        // cleared again only after Disconnect.
                        ServerStream.BeginWaitForConnection(args =>
                        {
                            try
                            {
                                if (!_isServerRunning || ServerStream == null)
                                {
                                    return;
                                }

                                ServerStream.EndWaitForConnection(args);
                            }
                            catch (ObjectDisposedException)
                            {
                            }
                        }, null);
                    }

                    if (!ServerStream.IsConnected)
                    {
                        // The loop ends on its own once the main window is gone.
                        if (!_desktopFrameManager.IsMainWindowAlive)
                        {
                            break;
                        }

                        // Waiting on the stop event instead of sleeping lets AbortServerThread
                        // wake the loop at once.
                        _stopEvent.WaitOne(TimeSpan.FromMilliseconds(100));
                        continue;
                    }

                    // Force bring window to front.
                    _marshal.ToUiThread(ForcedBringWindowToFront);
                    ServerStream.Disconnect();
                    hadBeginWaitForConnection = false;
                }
                catch (Exception e)
                {
                    // Exceptions are handed on and the loop keeps running while the server flag is
                    // set.
                    _exceptionService.HandleException(e);
                }
            }
        }

        /// <summary>
        /// Force bring window to front.
        /// </summary>
        private void ForcedBringWindowToFront()
        {
            FoundationObjects.WinApi.Utilities.BringWindowToFront();
        }
    }
}
