using System;

namespace MelmeNix.Runtime.Tools
{
    /// <summary>
    /// Finds a readable name for a bus category id among the protocols the runtime knows.
    /// </summary>
    public static class HumanReadableNameResolver
    {
        /// <summary>
        /// Returns the name of the protocol with this id, or the id itself when none is known.
        /// </summary>
        public static string GetWellKnownNameForBusCategory (string fdtUuid)
        {
            Guid protocolId;
            if (fdtUuid != null && Guid.TryParse (fdtUuid.Trim ('{', '}'), out protocolId))
            {
                string name;
                if (BusProtocol.TryGetKnownName (protocolId, out name))
                {
                    return name;
                }
            }

            return fdtUuid;
        }
    }
}
