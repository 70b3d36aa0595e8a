using System;
using MelmeNix.Runtime;

namespace MelmeNix.Application.WindowsManagement.Service.Launch
{
    /// <summary>
    /// Loads the FDT runtime frame's assembly into the application domain at the very start, so
    /// that the runtime's reflection factory finds the frame among the loaded assemblies and the
    /// OEM resources and localization, set up next, can rely on it.
    /// </summary>
    public static class RuntimeFrameFdt3Initializer
    {
        private static bool _isInitialized;

        /// <summary>
        /// Loads the runtime frame's assembly once; <paramref name="reinitialize"/> loads it again
        /// even when that was done before.
        /// </summary>
        public static void Initialize(bool reinitialize)
        {
            if (_isInitialized && !reinitialize)
            {
                return;
            }

            AppDomain.CurrentDomain.Load(typeof(RuntimeFrame).Assembly.GetName());
            _isInitialized = true;
        }
    }
}
