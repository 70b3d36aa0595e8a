/*
 * Exposes scanning actions as properties that look actions up by name in the ActionFactory
 * singleton. Each property read calls CreateAction again, so nothing is cached here, while the
 * part itself is shared.
 */
using System.ComponentModel.Composition;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Scanning.Actions
{
    /// <summary>
    /// This class provides actions for network management.
    /// </summary>
    [Export(typeof(IScanningActions))]
	[PartCreationPolicy(CreationPolicy.Shared)]
    public class ScanningActions : IScanningActions
    {
        public IAction CreateNetworkAction
        {
            get { return ActionFactory.GetInstance().CreateAction("CreateNetworkAction"); }
        }

        public IAction ScanAction
        {
            get { return ActionFactory.GetInstance().CreateAction("ScanAction"); }
        }
    }
}
