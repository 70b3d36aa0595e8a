/*
 * Sets the active project node, optionally freezed, with isFreezed defaulting to false, and
 * switches active node updates on or off.
 */
namespace MelmeNix.Application.Services
{
    public interface IProjectNodeSelectionManager
    {
        void SetAciveNode(IProjectNode projectNode, bool isFreezed = false);

        void EnableUpdateActiveNode();

        void DisableUpdateActiveNode();

        bool CanUpdateActiveNodeNow { get; }
    }
}
