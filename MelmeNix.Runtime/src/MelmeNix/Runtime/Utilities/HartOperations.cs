using System;

namespace MelmeNix.Runtime.Utilities
{
    /// <summary>
    /// The two HART protocols (HART Basic and HART FSK), which DTMs may use for each other when
    /// the runtime allows it.
    /// </summary>
    public static class HartOperations
    {
        public static readonly Guid HartBasic = new Guid ("036D1499-387B-11D4-86E1-00E0987270B9");

        public static readonly Guid HartFsk = new Guid ("036D1498-387B-11D4-86E1-00E0987270B9");

        public static bool IsHartBasic (Guid protocolId)
        {
            return protocolId == HartBasic;
        }

        public static bool IsHartFsk (Guid protocolId)
        {
            return protocolId == HartFsk;
        }

        public static bool IsHartBasicOrFsk (Guid protocolId)
        {
            return IsHartBasic (protocolId) || IsHartFsk (protocolId);
        }

        /// <summary>
        /// True when both protocols are the same, or one is HART Basic and the other HART FSK.
        /// </summary>
        public static bool IsMatch (BusProtocol supportedProtocol, BusProtocol requiredProtocol)
        {
            return supportedProtocol.ProtocolId == requiredProtocol.ProtocolId
                || (IsHartBasicOrFsk (supportedProtocol.ProtocolId) && IsHartBasicOrFsk (requiredProtocol.ProtocolId));
        }
    }
}
