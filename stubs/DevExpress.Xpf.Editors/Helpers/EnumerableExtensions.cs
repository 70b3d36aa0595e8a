// Stand-in for the DevExpress WPF editors library (DevExpress.Xpf.Editors.Helpers): the ForEach extension its callers use.
using System;
using System.Collections.Generic;

namespace DevExpress.Xpf.Editors.Helpers
{
    /// <summary>
    /// Runs an action on each item of a sequence.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
