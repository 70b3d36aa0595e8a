using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using MelmeNix.Runtime.BackwardCompatible;

namespace SydaRio.BinarySerialization.TypeBinders
{
    /// <summary>
    /// The white list of a <see cref="MmBinaryFormatter"/>: binds a stored type only when it is
    /// mapped, trusted itself or lies in a trusted assembly, and refuses every other type.
    /// </summary>
    internal sealed class TypeWhiteList : AssemblyWhitelistBinder, ITypeWhiteList
    {
        public TypeWhiteList ()
            : base (new TypeBindingPolicy (false))
        {
        }
    }
}
