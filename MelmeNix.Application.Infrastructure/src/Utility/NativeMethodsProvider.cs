/*
 * Exposes the native GetSystemMetrics call through INativeMethodsProvider as a single MEF-shared
 * instance, letting callers avoid the static NativeMethods class.
 */
using System.ComponentModel.Composition;
using MelmeNix.Application.FoundationObjects.WinApi;

namespace MelmeNix.Application.Infrastructure.Utility
{
    [Export(typeof(INativeMethodsProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NativeMethodsProvider : INativeMethodsProvider
    {
        public int GetSystemMetrics(int index)
        {
            return NativeMethods.GetSystemMetrics(index);
        }
    }
}
