namespace Callalor.DDP.DesktopFoundationLayer
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Callalor.DDP.BaseUtils.NativeImplementation;

    #endregion

    /// <summary>
    /// Provides methods and properties for managing asynchron status changes of
    /// different applications
    /// </summary>
    internal class DFLMessagingQueue
    {
        /// <summary>
        /// Timeout for the HandleMessagesTimer
        /// </summary>
        private const int _messageTimeOut = 30000;

        /// <summary>
        /// to help differentiate between activation and deactivation messages
        /// </summary>
        internal enum MessageType
        {
            /// <summary>
            /// denotes if it is an activation message
            /// </summary>
            Activation,

            /// <summary>
            /// denotes if it is a deactivation message
            /// </summary>
            Deactivation
        }

        /// <summary>
        /// encapsulates a single message - consisting of a type information
        /// (Activation or Deactivation message) and the target WindowHandle
        /// </summary>
        internal class Message
        {
            /// <summary>
            /// Type of this message (Activation or Deactivation)
            /// </summary>
            private readonly MessageType _messageType;

            /// <summary>
            /// Handle to the application window receiving this message
            /// </summary>
            private readonly IntPtr _applicationWindowHandle;

            /// <summary>
            /// Constructor of the class
            /// </summary>
            /// <param name="messageType">Type of message (Activate/Deactivate)</param>
            /// <param name="applicationWindowHandle">Target Window for this message</param>
            public Message(MessageType messageType, IntPtr applicationWindowHandle)
            {
                this._messageType = messageType;
                this._applicationWindowHandle = applicationWindowHandle;
            }

            /// <summary>
            /// public readonly getter for the message type
            /// </summary>
            public MessageType MessageType
            {
                get { return this._messageType; }
            }

            /// <summary>
            /// public readonly getter for the TargetWindowHandle
            /// </summary>
            public IntPtr ApplicationWindowHandle
            {
                get { return this._applicationWindowHandle; }
            }
        }

        /// <summary>
        /// Small inner class for receiving PostMessages via a hidden window.
        /// Activation- and DeactivationMessages are being sent with the handle
        /// of this window as the reply window, so the frame window does
        /// not need the messages queue
        /// </summary>
        internal class MessagesWindow : NativeWindow
        {
            /// <summary>
            /// uint identifying the reply message
            /// </summary>
            private uint _handledMessage;

            /// <summary>
            /// Link to our message queue object
            /// </summary>
            private readonly DFLMessagingQueue _messageQueue;

            /// <summary>
            /// Constructor taking a reference to our message queue object
            /// </summary>
            /// <param name="messageQueue">Messaging queue object</param>
            public MessagesWindow(DFLMessagingQueue messageQueue)
            {
                this._messageQueue = messageQueue;
            }

            /// <summary>
            /// Method for registering the reply message and creating our
            /// invisible NativeWindow
            /// </summary>
            public void Initialize()
            {
                // RegisterWindowMessage returns the same id for the same string in every process.
                // This lets separate applications agree on the reply message.
                this._handledMessage = NativeAPI.RegisterWindowMessage("MESSAGE_HANDLED");
                var createParams = new CreateParams();
                // Parenting to HWND_MESSAGE creates a message-only window. It is never shown and
                // receives no broadcasts, but it can receive posted messages.
                createParams.Parent = NativeAPI.HWND_MESSAGE;
                this.CreateHandle(createParams);
            }

            /// <summary>
            /// Method for handling a windows message sent to this window
            /// </summary>
            /// <param name="m">The message to be handled</param>
            protected override void WndProc(ref System.Windows.Forms.Message m)
            {
                // The reply id is registered by name, so every process that registers
                // "MESSAGE_HANDLED" gets the same value. Any message with this id ends the wait
                // for the current notice, whichever notice it answers.
                if (m.Msg == this._handledMessage)
                {
                    //to make sure that all posted messages are reset erst then the new one is send
                    this._messageQueue.OnReadyForNextMessage();
                }

                // All other messages, including the reply, still go through the default window
                // processing.
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Message queue to send asynchronously all necessary activation and
        /// deactivation messages to the handlers
        /// </summary>
        private readonly Queue<Message> _messageQueue = new Queue<Message>();

        /// <summary>
        /// used if something went wrong with the message sending mechanism:
        /// after a certain period (messageTimeout) the execution handle will be
        /// reseted an the handling of all waiting messages continued.
        /// </summary>
        private System.Threading.Timer _sendNextMessageTimer;

        /// <summary>
        /// Registered window message for activating an application
        /// </summary>
        private readonly uint _applicationActivatedMessage;

        /// <summary>
        /// Registered window message for deactivating an application
        /// </summary>
        private readonly uint _applicationDeactivatedMessage;

        /// <summary>
        /// Hidden window receiving the replies to the sent messages
        /// </summary>
        private readonly MessagesWindow _messagesWindow;

        /// <summary>
        /// store for the frame window to have always the right handle in case
        /// of a deactivation
        /// </summary>
        private readonly FrameWindow.DFLFrameWindow _frameWindow;

        /// <summary>
        /// Handle of the DDPFrameWindow
        /// </summary>
        private readonly IntPtr _frameWindowHandle;

        /// <summary>
        /// List with all subsystems messengerhandles to broadcast activation
        /// and disactivation
        /// </summary>
        private readonly Dictionary<IntPtr, IntPtr> _listWithHandles =
            new Dictionary<IntPtr, IntPtr>();

        /// <summary>
        /// only one subsystem can be active at once
        /// </summary>
        private IntPtr _currentExecutionHandle;

        /// <summary>
        /// Last active window handle, which is set from the FrameWindow class
        /// </summary>
        private IntPtr _lastActiveWindowHandle;

        /// <summary>
        /// object to synchronize the more than one thread accesses
        /// </summary>
        private readonly object _synchronisationObject = new object();

        /// <summary>
        /// Constructor of the class: starts the message window for receiving the
        /// replies to our sent messages
        /// </summary>
        public DFLMessagingQueue(FrameWindow.DFLFrameWindow frameWindow)
        {
            this._frameWindow = frameWindow;
            // The handle is read once, here. Later comparisons with the frame use this stored
            // value.
            this._frameWindowHandle = frameWindow.Handle;
            // These ids must match the names the applications register, or they will not recognise
            // the notices.
            this._applicationActivatedMessage = NativeAPI.RegisterWindowMessage("ACTIVATE_APPLICATION");
            this._applicationDeactivatedMessage = NativeAPI.RegisterWindowMessage("DEACTIVATE_APPLICATION");
            this._messagesWindow = new MessagesWindow(this);
            _messagesWindow.Initialize();
        }

        /// <summary>
        /// Public writeonly for setting the lastActiveWindowHandle variable
        /// </summary>
        public IntPtr LastActiveWindowHandle
        {
            set
            {
                lock (this._synchronisationObject)
                {
                    this._lastActiveWindowHandle = value;
                }
            }
        }

        /// <summary>
        /// Public readonly store for the current execution handle
        /// </summary>
        public IntPtr CurrentExecutionHandle
        {
            get
            {
                IntPtr returnHandle;
                // Read under the same lock as the writers, so callers never see a value in the
                // middle of a queue step.
                lock (this._synchronisationObject)
                {
                    returnHandle = this._currentExecutionHandle;
                }

                return returnHandle;
            }
        }

        /// <summary>
        /// Method for putting an applications window handle, and the
        /// corresponding DDPMessenger window handle to our list
        /// </summary>
        /// <param name="messengerHandle">Handle of DPPMessenger window
        /// belonging to applicationWindowHandle</param>
        /// <param name="applicationWindowHandle">Main Window Handle of the
        /// actual application</param>
        public void RegisterHandles(IntPtr messengerHandle, IntPtr applicationWindowHandle)
        {
            lock (this._synchronisationObject)
            {
                // A second registration of the same application window is ignored, and the first
                // messenger handle is kept.
                if (!(this._listWithHandles.ContainsKey(applicationWindowHandle)))
                {
                    this._listWithHandles.Add(applicationWindowHandle, messengerHandle);
                    // The application was already marked active before it registered, so its
                    // activation notice is queued now that it has a messenger to receive it.
                    if (this._lastActiveWindowHandle == applicationWindowHandle)
                    {
                        this.AddActivateMessage(applicationWindowHandle);
                    }
                }
            }
        }

        /// <summary>
        /// removes an applications window handle from our internal list
        /// </summary>
        /// <param name="applicationHandle">App. window to remove from the list</param>
        public void UnregisterHandle(IntPtr applicationHandle)
        {
            lock (this._synchronisationObject)
            {
                if (this._listWithHandles.ContainsKey(applicationHandle))
                {
                    // Notices already queued for this application stay in the queue and are
                    // dropped when they reach the send step.
                    this._listWithHandles.Remove(applicationHandle);
                }
            }
        }

        /// <summary>
        /// Adds an activation message, so that the application window with the handle
        /// applicationWindowHandle gets activated
        /// </summary>
        /// <param name="applicationWindowHandle">Application window to activate</param>
        public void AddActivateMessage(IntPtr applicationWindowHandle)
        {
            lock (this._synchronisationObject)
            {
                // Only registered applications and the frame window itself are queued. Notices for
                // any other handle are dropped without effect.
                if (this._listWithHandles.ContainsKey(applicationWindowHandle))
                {
                    Message msg = new Message(MessageType.Activation,
                        applicationWindowHandle);
                    this._messageQueue.Enqueue(msg);

                    // Only starts sending when nothing is in flight. Otherwise the notice waits
                    // until the reply or the timeout processes the queue.
                    if(this._sendNextMessageTimer == null)
                    {
                        this.OnReadyForNextMessage();
                    }
                }
                else if (applicationWindowHandle == this._frameWindowHandle)
                {
                    Message msg = new Message(MessageType.Activation,
                        applicationWindowHandle);
                    this._messageQueue.Enqueue(msg);
                    if(this._sendNextMessageTimer == null)
                    {
                        this.OnReadyForNextMessage();
                    }

                }
            }
        }

        /// <summary>
        /// Adds a deactivation message, so that the application window with the
        /// handle applicationWindowHandle gets deactivated.
        /// </summary>
        /// <param name="applicationWindowHandle">Application window to deactivate</param>
        public void AddDeactivateMessage(IntPtr applicationWindowHandle)
        {
            lock (this._synchronisationObject)
            {
                // Same rules as for activation: only registered applications or the frame are
                // queued, and sending starts only when nothing is in flight.
                if (this._listWithHandles.ContainsKey(applicationWindowHandle))
                {
                    Message msg = new Message(MessageType.Deactivation,
                        applicationWindowHandle);
                    this._messageQueue.Enqueue(msg);
                    if (this._sendNextMessageTimer == null)
                    {
                        this.OnReadyForNextMessage();
                    }
                }
                else if (applicationWindowHandle == this._frameWindowHandle)
                {
                    Message msg = new Message(MessageType.Deactivation, applicationWindowHandle);
                    this._messageQueue.Enqueue(msg);
                    if (this._sendNextMessageTimer == null)
                    {
                        this.OnReadyForNextMessage();
                    }

                }
            }
        }

        /// <summary>
        /// Callback for a Timer object which should be the result of a handle not responding:
        /// Calls OnReadyForNextMessage.
        /// </summary>
        /// <param name="state">Not used</param>
        private void HandleMessagesTimer(object state)
        {
            lock (this._synchronisationObject)
            {
                #region Clean up the sendnextmessage timer

                // Cleared first so that a late Add call sees no notice in flight and can start
                // sending by itself.
                if (this._sendNextMessageTimer != null)
                {
                    this._sendNextMessageTimer.Dispose();
                    this._sendNextMessageTimer = null;
                }

                #endregion

                // System.Threading.Timer callbacks run on a thread-pool thread. The frame's UI
                // work is sent to its own thread with BeginInvoke, which returns without waiting,
                // so this lock is not held while the UI thread runs.
                if (this._frameWindow.InvokeRequired)
                {
                    //invoke OnReadyForNextMessage in the UI thread of the frame
                    this._frameWindow.BeginInvoke(new MethodInvoker(this.OnReadyForNextMessage));
                }
                else
                {
                    this.OnReadyForNextMessage();
                }
            }
        }


        /// <summary>
        /// checks the message queue for waiting messages and sends the next
        /// message if there is one.
        /// This/Or next handling mechanism is required, because of the fastness
        /// of the message handling and a sequence of activate/deactivate messages
        /// </summary>
        public void OnReadyForNextMessage()
        {
            // Monitor locks are reentrant, so the recursive calls and the calls from the Add
            // methods, which already hold this lock, do not block on the same thread.
            lock (this._synchronisationObject)
            {
                #region Clean up the sendnextmessage timer

                // Covers both the reply and the timeout path, so a reply that arrives just before
                // the timeout cannot also let the old timer start the queue again.
                if (this._sendNextMessageTimer != null)
                {
                    this._sendNextMessageTimer.Dispose();
                    this._sendNextMessageTimer = null;
                }

                #endregion
                
                #region Reset helper variables

                // Nothing is in flight from here until a notice is sent. A zero value tells the
                // check at the end of this method that nothing was sent.
                this._currentExecutionHandle = IntPtr.Zero;
                this._frameWindow.ResetSystemState();

                #endregion

                if (this._messageQueue.Count > 0)
                {
                    Message msg = this._messageQueue.Dequeue();

                    #region Process the message if we have one

                    if (msg != null)
                    {
                        // Checked again at send time because the application may have been
                        // unregistered while its notice waited in the queue. Such a notice is
                        // dropped without being sent.
                        if (this._listWithHandles.ContainsKey(msg.ApplicationWindowHandle))
                        {
                            this._frameWindow.SetSystemState();
                            #region Forward message to the app

                            if (msg.MessageType == MessageType.Activation)
                            {
                                // wParam carries the hidden window's handle so the application
                                // knows where to post its MESSAGE_HANDLED reply. lParam is always
                                // zero.
                                NativeAPI.PostMessage(this._listWithHandles[msg.ApplicationWindowHandle],
                                                       this._applicationActivatedMessage,
                                                       this._messagesWindow.Handle, IntPtr.Zero);
                            }
                            else
                            {
                                NativeAPI.PostMessage(this._listWithHandles[msg.ApplicationWindowHandle],
                                                       this._applicationDeactivatedMessage,
                                                       this._messagesWindow.Handle, IntPtr.Zero);
                            }

                            // Recorded after the post so that callers of CurrentExecutionHandle
                            // see which application is waiting to reply.
                            this._currentExecutionHandle = msg.ApplicationWindowHandle;

                            #region Start SendMessage

                            // A non-null timer marks a notice as in flight. The Add methods only
                            // start sending while this field is null, so the next notice waits for
                            // the reply or for the timeout.
                            this._sendNextMessageTimer =
                                new System.Threading.Timer(this.HandleMessagesTimer);
                            // Arms a one-shot timer: the callback runs once after 30000 ms (30
                            // seconds), and the period of -1 means it never repeats. If the
                            // application replies first, OnReadyForNextMessage disposes the timer
                            // and this callback never runs.
                            this._sendNextMessageTimer.Change(_messageTimeOut, -1);

                            #endregion

                            #endregion
                        }
                        else if ((msg.ApplicationWindowHandle == this._frameWindowHandle))
                        {
                            this._frameWindow.SetSystemState();
                            // Set before the frame notice is handled so that the field is non-null
                            // while it is processed. Add calls made meanwhile then only enqueue
                            // and do not start a second send.
                            this._sendNextMessageTimer =
                                new System.Threading.Timer(this.HandleMessagesTimer);
                            if (msg.MessageType == MessageType.Activation)
                            {
                                this._frameWindow.OnDDPFrameActivated();
                                // The frame's focus is taken only when DesktopActive is set.
                                // Otherwise the activation is reported without moving focus.
                                if (FrameWindow.DFLFrameWindow.DesktopActive)
                                {
                                    this._frameWindow.Focus();
                                }
                            }
                            else
                            {
                                this._frameWindow.OnDDPFrameDeactivated();
                            }

                            this._currentExecutionHandle = msg.ApplicationWindowHandle;
                            //activate or deactivate frame window
                            Application.DoEvents();

                            // The frame's own notice needs no reply and is finished here. Calling
                            // again at once continues with the queue. That call also disposes the
                            // timer created above, and each frame notice in a row adds one level
                            // of recursion.
                            this.OnReadyForNextMessage();
                        }
                    }

                    #endregion

                    #region Check encountered errors

                    //if a message was encountered, because of an error
                    if ((this._messageQueue.Count > 0) &&
                         (this._currentExecutionHandle == IntPtr.Zero))
                    {
                        // Reached when the dequeued notice was dropped: no notice is in flight and
                        // no timer is running. Without this call the remaining notices would sit
                        // until another Add call, so the queue moves straight on to the next one.
                        this.OnReadyForNextMessage();
                    }

                    #endregion
                }
            }
        }
    }
}
