using System;

namespace MelmeNix.Runtime.Utilities
{
    /// <summary>
    /// Matching of the HART protocol variants (HART basic and HART FSK), which may stand for each
    /// other when the frame allows it. Only the members the frame's project service calls.
    /// </summary>
    public static class HartOperations
    {
        private const string HartProtocolName = "HART";

        /// <summary>
        /// Tells whether a parent's supported protocol and a child's required protocol are both
        /// HART variants, so that one can stand for the other.
        /// </summary>
        public static bool IsMatch(BusProtocol supportedProtocol, BusProtocol requiredProtocol)
        {
            return IsHartProtocol(supportedProtocol) && IsHartProtocol(requiredProtocol);
        }

        private static bool IsHartProtocol(BusProtocol protocol)
        {
            return protocol != null && protocol.ProtocolName != null
                && protocol.ProtocolName.StartsWith(HartProtocolName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
