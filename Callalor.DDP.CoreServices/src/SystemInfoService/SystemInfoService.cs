using System;
using System.IO;
using Callalor.DDP.FoundationObjects.Services;
using Microsoft.Win32;

namespace Callalor.DDP.CoreServices.SystemInfoService
{
    /// <summary>Enumeration for the info collection sections.</summary>
    [Flags]
    public enum SystemInfoSection
    {
        /// <summary>No section</summary>
        SystemInfoNone = 0,
        /// <summary>Information of the system</summary>
        SystemInfoSystem = 1,
        /// <summary>Information of the product</summary>
        SystemInfoProduct = 2,
        /// <summary>Information of used files</summary>
        SystemInfoFile = 4,
        /// <summary>A screen shot</summary>
        SystemInfoScreenShot = 8,
        /// <summary>Information of the exception</summary>
        SystemInfoException = 16
    };

    /// <summary>
    /// Interface of the SystemInfoService.
    /// </summary>
    public interface ISystemInfoService
    {
        /// <summary>Collects the system information for specified <see cref="SystemInfoSection">section</see>.</summary>
        void CollectInfo(SystemInfoSection section);
        /// <summary>Returns collected information as string of the specified section.</summary>
        string GetInfoString(SystemInfoSection section);
        /// <summary>Waits until collect thread are ready or specified waiting time is expired.
        /// Info collection can be canceled how parameter.</summary>
        bool JoinWithCollectThreads(uint waitTime, bool cancel);
        /// <summary>Event is raised if progress was canceled.</summary>
        event EventHandler ProgressCancelled;
        /// <summary>Event is raised if info collection was started.</summary>
        event EventHandler ProgressStart;
        /// <summary>Event is raised if info collection was stoped.</summary>
        event EventHandler ProgressComplete;
        /// <summary>Event is raised if info collection status has been changed.</summary>
        event ProgressStatusEventHandler ProgressStatus;
    }

    /// <summary>
    /// SystemInfoService class. 
    /// </summary>
    public class SystemInfoService : IServiceInfo
    {
        /// <summary>The GUID of the SystemInfoService</summary>
        public static readonly string GUID = "{073C448E-5595-4298-8E6B-D2686C39D2BE}";
    }//class SystemInfoService

    /// <summary>
    /// Handler for ProgressStatuse Event.
    /// </summary>
    public delegate void ProgressStatusEventHandler(object sender, ProgressEventArgs e);

    /// <summary>
    /// EventArgs for progress status event.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        /// <summary>
        /// The range of this value is not checked here.
        /// </summary>
        private float _percentage;
        /// <summary>
        /// Handlers set Cancel to true to request that collection stop.
        /// </summary>
        private bool _cancel;
        /// <summary>
        /// May name one section; because SystemInfoSection is a Flags enum, combinations such as
        /// SystemInfoSystem | SystemInfoFile = 5 are also possible.
        /// </summary>
        private SystemInfoSection _currentSection;

        /// <summary>Constructor of <see cref="ProgressEventArgs">ProgressEventArgs</see></summary>
        public ProgressEventArgs(float percentage, SystemInfoSection systemInfoSection)
        {
                _percentage = percentage;
                _currentSection = systemInfoSection;
                // Starts false so collection continues unless a handler asks otherwise.
                _cancel = false;
        }

        /// <summary>Percentage of progress state </summary>
        public float Percentage
        {
            get { return _percentage; }
            // Setters allow handlers to adjust the arguments after construction.
            set { _percentage = value; }
        }

        /// <summary>If is true progress will be canceled</summary>
        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
        
        /// <summary>Current <see cref="SystemInfoSection">section</see> for info collection.</summary>
        public SystemInfoSection CurrentSection
        {
            get { return _currentSection; }
            set { _currentSection = value; }
        }
    }//class ProgressEventArgs
}//namespace Callalor.DDP.CoreServices
