using DDP.CoreServices;
using DDP.CoreServices.Documentation;
using DDP.DesktopFoundationLayer;
using DDP.DesktopObjects;
using DDP.DesktopServices;
using DDP.DotNetBar;
using DDP.EngineeringDesktop.KernelCommunication;
using DDP.FoundationObjects;
using DDP.PerspectivesInterfaces;
using DDP.WindowProvider;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;
using DDP.LogEvents;
using Callalor.DDP.EngineeringDesktop.Kernel;
using Callalor.DDP.EngineeringDesktop.Components;
using DDP.DotNetBarProvider;
using System.Windows.Forms;
using DDP.SessionProjectService;
using DDP.DocumentServices.Interfaces;
using DDP.InternalInterfaces;
using DDP.DocumentServices;
using DDP.UserInterfaceLanguage;
using DDP.BaseConfigLoader;

namespace Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation {
    /// <summary>
    /// Names the stage in which a window layout is being applied. None is the first member, so it
    /// is the default value of an unset field of this type.
    /// </summary>
    enum LayoutOperationContext {
        None,
        Startup,
        DynamicAppLoad,
        ActivatingPerspective,
        /// <summary>
        /// Delayed marks a layout pass run after the other stages rather than inside one of them.
        /// </summary>
        Delayed
    }
}
