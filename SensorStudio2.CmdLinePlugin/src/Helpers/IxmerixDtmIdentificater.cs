using System;
using MelmeNix.Runtime;


namespace SensorStudio2.CmdLinePlugin.Helpers
{
    /// <summary>
    /// Helper class to reuse DTM identifier methods.
    /// </summary>
    internal static class IxmerixDtmIdentificater
    {
        #region Methods
        /// <summary>
        /// Indicated whether the DTM is a Ixmerix DTM.
        /// </summary>
        /// <param name="typeInfoProvider">The DTM <see cref="ITypeInfoProvider"/>.</param>
        /// <returns><see langword="true"/> if the DTM is an Ixmerix DTM, otherwise <see langword="false"/>.</returns>
        internal static bool IsIxmerixDtm(ITypeInfoProviderFdt1 typeInfoProvider)
        {
            // Throws for a null provider; a null DtmProgId is not checked and would fail on
            // StartsWith.
            if (typeInfoProvider == null)
                throw new ArgumentNullException("typeInfoProvider");

            // Matches either prefix, ignoring case; note the second test follows the current
            // culture rather than the invariant one.
            return typeInfoProvider.DtmProgId.StartsWith("Ixmerix.", StringComparison.InvariantCultureIgnoreCase)
                   || typeInfoProvider.DtmProgId.StartsWith("Las.", StringComparison.CurrentCultureIgnoreCase);
        }
        #endregion
    }
}
