/*
 * Adapts a Windows messenger to the thread-safe event manager service. On construction the
 * instance registers itself with the service manager and subscribes to the messenger's
 * received-message event, and incoming messages are then re-raised as MessageReceived. Posting,
 * sending, ID generation and object-to-pointer conversion are passed straight to the messenger or
 * its static helpers. Callers reach the event through the Events property, which returns the
 * manager itself.
 */
using System;
using System.Runtime.CompilerServices;
using Callalor.DDP.DesktopServices.ThreadSafeEventManager;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopFoundationLayer.ThreadSafeEventManagerImplementation
{
    #region DFLThreadSafeEventManager : ThreadSafeEventManagerEvents
    public class DFLThreadSafeEventManager : ThreadSafeEventManagerEvents, IThreadSafeEventManager
    {
        private readonly DFLWindowsMessenger windowsMessenger;

        // Registered in the Services store because it is a singleton and needs to be easily found.
        public DFLThreadSafeEventManager(DFLWindowsMessenger windowsMessenger)
        {
            ServiceManager.GetInstance().RegisterService(ThreadSafeEventManagerService.GUID, this);
            this.windowsMessenger = windowsMessenger;
            // Without this subscription MessageReceived would never fire.
            windowsMessenger.WindowsMessageRecieved += new WindowsMessageHandler(this.Event_Fired);   
        }

        //
        // IThreadSafeEventManager implementation. 
        //

        public void PostWindowsMessage(int id, IntPtr arg)
        {
            this.windowsMessenger.PostWindowsMessage(id, arg);
        }

        public void SendWindowsMessage(int id, IntPtr arg)
        {
            this.windowsMessenger.SendWindowsMessage(id, arg);
        }

        public IntPtr ObjectToInPtr(object obj)
        {
            return DFLWindowsMessenger.ObjectToInPtr(obj);
        }

        public object IntPtrToObject(IntPtr ptr, Type typeofObject)
        {
            return DFLWindowsMessenger.IntPtrToObject(ptr, typeofObject);
        }

        protected void Event_Fired(int id, IntPtr args)
        {
            // With no subscribers the message is dropped.
            if (this.MessageReceived != null)
            {
                this.MessageReceived(id, args);
            }
        }

        public int GenerateMessageID()
        {
            return windowsMessenger.GenerateMessageID();
        }

        #region IThreadSafeEventManager Members

        /// <summary>
        /// The class is its own events object, so the explicit interface property hands back this
        /// instance.
        /// </summary>
        ThreadSafeEventManagerEvents IThreadSafeEventManager.Events
        {
            get
            {
                return this;
            }
        }

        #endregion



        /// <summary>
        /// Overrides the base event as a field-like event so that Event_Fired can raise it here.
        /// </summary>
        public override event MessageRecievedHandler MessageReceived;
    }
    #endregion
}
