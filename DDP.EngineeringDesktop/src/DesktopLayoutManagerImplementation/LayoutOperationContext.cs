/*
 * Defines the contexts a layout operation can run in, as an enum with five named values and no
 * explicit numbers.
 */
using Callalor.DDP.CoreServices;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopServices;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;
using System.Windows.Forms;
using Callalor.DDP.InternalInterfaces;
using Callalor.DDP.BaseConfigLoader;

namespace Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation {
    enum LayoutOperationContext {
        /// <summary>
        /// None comes first, so it is 0 and is the value an unset field of this type holds.
        /// </summary>
        None,
        Startup,
        DynamicAppLoad,
        ActivatingPerspective,
        Delayed
    }
}
