/*
 * Maps an action id to a scanning action taken from the service locator, then passes it to
 * VerifyAction and refreshes its enabled state before returning it. Callers reach the factory
 * through GetInstance, which creates one shared instance on first use and returns it afterwards.
 */
using MelmeNix.Application.FoundationObjects.Actions;
using CommonServiceLocator;

namespace MelmeNix.Application.Scanning.Actions
{
    /// <summary>
    /// Creates the scanning actions by name; each comes from the container.
    /// </summary>
    public class ActionFactory : BaseActionFactory
    {
        public const string CreateNetwork = "CreateNetworkAction";
        public const string Scan = "ScanAction";
        public const string SelectProtocol = "SelectProtocolAction";
        public const string SelectChannel = "SelectChannelAction";
        public const string ChannelScan = "ChannelScanAction";
        public const string HardwareScan = "HardwareScanAction";

        /// <summary>
        /// Being protected and static, a subclass can assign its own factory here before the first
        /// GetInstance call, and GetInstance will then return that one.
        /// </summary>
        protected static ActionFactory s_singleton;

        protected ActionFactory()
        {
        }

        /// <summary>
        /// An unknown id makes VerifyAction throw.
        /// </summary>
        public virtual BaseAction CreateAction(string actionID)
        {
            BaseAction action;
            switch (actionID)
            {
                case CreateNetwork:
                    action = ServiceLocator.Current.GetInstance<CreateNetworkAction>();
                    break;
                // The Scan id resolves LifelistAction; each other id resolves the class of the
                // same name.
                case Scan:
                    action = ServiceLocator.Current.GetInstance<LifelistAction>();
                    break;
                case SelectProtocol:
                    action = ServiceLocator.Current.GetInstance<SelectProtocolAction>();
                    break;
                case SelectChannel:
                    action = ServiceLocator.Current.GetInstance<SelectChannelAction>();
                    break;
                case ChannelScan:
                    action = ServiceLocator.Current.GetInstance<ChannelScanAction>();
                    break;
                case HardwareScan:
                    action = ServiceLocator.Current.GetInstance<HardwareScanAction>();
                    break;
                default:
                    action = null;
                    break;
            }

            VerifyAction(action);
            // This runs on every call, so each returned action carries its current enabled state.
            action.UpdateState();
            return action;
        }

        public static ActionFactory GetInstance()
        {
            return s_singleton ?? (s_singleton = new ActionFactory());
        }
    }
}
