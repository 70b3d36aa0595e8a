using System;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.Commands;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    /// <summary>
    /// A class, which holds the collection of all Events for the PluginManager
    /// </summary>
    public class UnRegisterEvents
    {
        #region All events

        /// <summary>Event for ControlPanelPageObject ID event</summary>
        public static readonly Object ControlPanelPageObjectID = new object();
        /// <summary>Event for Image ID</summary>
        public static readonly Object ImageID = new object();
        /// <summary>Event for Settings ID</summary>
        public static readonly Object Settings = new object();
        /// <summary>Event for StatusBarPageObject ID event</summary>
        public static readonly Object StatusBarPageObjectID = new object();
        /// <summary>Event for ToolBarPageObject ID event</summary>
        public static readonly Object ToolBarPageObjectID = new object();
        /// <summary>Event for Service ID event</summary>
        public static readonly Object ServiceID = new object();
        /// <summary>Event for Task event</summary>
        public static readonly Object Task = new object();
        /// <summary>Event for Plugin event</summary>
        public static readonly Object Plugin = new object();
        /// <summary>Event for Command event</summary>
        public static readonly Object Command = new object();
        /// <summary>Event for ImageList event</summary>
        public static readonly Object ImageList = new object();
        /// <summary>Event for Application event</summary>
        public static readonly Object Application = new object();
        /// <summary>Event for Event event</summary>
        public static readonly Object Event = new object();
        /// <summary>Event for ShowFormEvent ID event</summary>
        public static readonly Object ShowFormID = new object();
        /// <summary>Event for ShowControlEvent ID event</summary>
        public static readonly Object ShowControlID = new object();
        /// <summary>Event for BackgroundTask ID event</summary>
        public static readonly Object BackgroundTaskID = new object();
        /// <summary>Event for Semaphore ID event</summary>
        public static readonly Object SemaphoreID = new object();
        #endregion
    }
}
