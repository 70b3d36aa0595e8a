/*
 * Exposes the executing assembly's simple name as a static read-only string.
 */
using System.Reflection;
using System.Runtime.Versioning;

internal sealed class AssemblyIdentity
{
    public AssemblyIdentity()
    {
    }

    public static readonly string AssemblyName = Assembly.GetExecutingAssembly().GetName().Name;
}
