using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Fdt.Dtm.Functions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// Service to manage menu items an dropdown elements according to a states
    /// </summary>
    [Export(typeof(IDeviceFunctionStateService))]
    public class DeviceFunctionStateService : IDeviceFunctionStateService
    {
        private readonly IProjectService _projectService;
        private readonly IEnvironmentWindowManager _baseAppEnvironmentGui;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceFunctionStateService"/> class.
        /// </summary>
        /// <param name="projectService">The project service.</param>
        /// <param name="environmentWindowManager">The environment window manager.</param>
        [ImportingConstructor]
        public DeviceFunctionStateService(IProjectService projectService, IEnvironmentWindowManager environmentWindowManager)
        {
            this._projectService = projectService;
            this._baseAppEnvironmentGui = environmentWindowManager;
        }

        /// <summary>
        /// Gets the device functions menu item state.
        /// </summary>
        /// <param name="dtmProxy">
        /// The Dtm Proxy object.
        /// </param>
        /// <param name="functionItem">
        /// The objected function item.
        /// </param>
        /// <param name="functionId">
        /// The identifier of the function item.
        /// </param>
        /// <returns>
        /// is the menu item valued as true or false
        /// </returns>
        public bool GetFunctionItemState(IDTMProxy dtmProxy, FunctionItem functionItem, int? functionId)
        {
            // The catch turns a null reference, for example a null dtmProxy, into "disabled".
            try
            {
                bool isFunctionEnabled = functionItem != null && functionItem.Enabled;

                // A function is available only with an active project node, a DTM that is not
                // busy, and an enabled function item. functionId is not used.
                if (this._projectService.ActiveNode != null
                    && dtmProxy.DTMState != DTMStateEnum.DTMBusy
                    && functionItem != null
                    && isFunctionEnabled)
                {
                    return true;
                }

                return false;
            }
            catch (System.NullReferenceException)
            {
                return false;
            }
        }

        /// <summary>
        /// Gets whether the function is already opened
        /// </summary>
        /// <param name="functionId">function identifier</param>
        /// <returns>true if the function has been created</returns>
        public bool IsDtmFunctionOpened(int? functionId)
        {
            if (!functionId.HasValue)
            {
                return false;
            }

            string dtmId = this.GetDtmId();

            if (string.IsNullOrEmpty(dtmId))
            {
                return false;
            }

            // Every opened window ID is parsed as an invariant integer. A non-numeric ID throws
            // FormatException.
            return this._baseAppEnvironmentGui.GetOpenedWindowFunctionIDs(dtmId).Any(id => functionId.Value == int.Parse(id, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Gets the identifier of the Dtm.
        /// </summary>
        /// <returns>the Dtm identifier</returns>
        private string GetDtmId()
        {
            // The ID is empty when there is no active node or list item, which callers treat as
            // "nothing opened".
            string dtmId = string.Empty;

            if (this._projectService.ActiveNode != null && this._projectService.ActiveNode.ListItem != null)
            {
                dtmId = this._projectService.ActiveNode.ListItem.DTMID;
            }

            return dtmId;
        }
    }
}
