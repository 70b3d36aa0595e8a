/*
 * Exposes two read-only actions, one to scan and one to create a network.
 */
namespace MelmeNix.Application.Services {
    public interface IScanningActions {
        IAction ScanAction { get; }

        IAction CreateNetworkAction { get; }
    }
}
