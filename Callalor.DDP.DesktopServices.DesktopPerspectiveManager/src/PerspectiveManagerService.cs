using System.Runtime.InteropServices;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.DesktopPerspectiveManager
{
    /// <summary>
    /// Class ClassInterface Attribute for the Perspective Manager Service
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("96AA2D2E-8E83-460d-875C-B77128F9A05F")]
    public class PerspectiveManagerService : IServiceInfo
    {
        /// <summary>
        /// guid identifier for the perspectiveManagerService
        /// </summary>
        public static readonly string GUID = "{8E317827-97EA-4168-8BA1-0E3934823827}";

        /// <summary>
        /// menu entry slot to be used by the perspectives
        /// </summary>
        public static readonly string MenuEntrySlotGUID = "{3160E717-602A-4c92-80D1-C4016327F58E}";

        /// <summary>
        /// Default Constructor to Register Service
        /// </summary>
        public PerspectiveManagerService()
        {
        
        }
    }
}
