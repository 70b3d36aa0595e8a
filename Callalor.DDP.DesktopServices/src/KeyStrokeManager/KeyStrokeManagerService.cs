using System.Windows.Forms;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.KeyStrokeManager
{
    /// <summary>
    /// Provides GUIDs for the KeyStrokeManager
    /// </summary>
    public class KeyStrokeManagerGUIDs
    {
        /// <summary>
        /// The guid of the KeyStrokeSlot
        /// </summary>
        public static readonly string KeyStrokeSlotGUID = "{E4FFFB22-37BD-4859-B83B-54A56F859858}";

        /// <summary>
        /// Guid of the KeyStrokeManagerPersistence class
        /// </summary>
        public static readonly string KeyStrokeManagerPersistenceGUID = "{F5A41DFD-0F16-46d8-B18F-BCBE4EE5C904}";
    }

    /// <summary>
    /// The KeyStrokeManager provides application specific KeyStroke configuration.
    /// Applications can make use of the ActionGroup by registering KeyStroke ActionGroupItems
    /// with the KeyStrokeActionRegistry.
    /// </summary>
    public class KeyStrokeManagerService : IServiceInfo
    {
        /// <summary>
        /// The guid to get the KeyStrokeManager as desktop service
        /// </summary>
        public static readonly string GUID = "{8BBA3865-BC52-4adb-97F3-D232D4F285CE}";
    }
}
