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
            // Plain framework data (boxed numbers, texts, string lists) carries no behaviour and
            // is in every stored record (record versions, ids, node lists): it is always trusted.
            // The items of an ArrayList are checked one by one.
            foreach (Type plainType in PlainDataTypes)
            {
                this.AddTrustedType (plainType, false);
            }
        }

        private static readonly Type [ ] PlainDataTypes =
        {
            typeof (bool), typeof (byte), typeof (sbyte), typeof (char), typeof (short), typeof (ushort),
            typeof (int), typeof (uint), typeof (long), typeof (ulong), typeof (float), typeof (double),
            typeof (decimal), typeof (string), typeof (DateTime), typeof (TimeSpan), typeof (Guid),
            typeof (System.Collections.ArrayList), typeof (System.Collections.Specialized.StringCollection),
        };
    }
}
