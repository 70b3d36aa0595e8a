/*
 * Marks a class, at most once, with a read-only flag fixed at construction that states whether
 * multiple instances are allowed.
 */
using System;

namespace Callalor.DDP.DesktopServices.DesktopApplication
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class MultipleInstancesAttribute : Attribute
    {
        public readonly bool Allow;

        public MultipleInstancesAttribute(bool allow)
        {
            Allow = allow;
        }
    }
}
