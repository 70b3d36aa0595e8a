using System;
using System.Globalization;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.Specialized;
using MelmeNix.Runtime;

namespace SydaRio.FdtContainer.Fdt2DbAdapter
{
    /// <summary>
    /// Contains rules for converting type names when deserializing objects
    /// </summary>
    internal sealed class DbAdapterVersionIndependentDeserializationBinder : TypeBinderBase
    {
        #region Fields.Private.Static.ReadOnly

        // We need those because we want to change the name of 
        // our assembly (and therefore update the names of 
        // all types which is not possible for version 1 of 
        // the FDT specification itself)
        /// <summary>
        /// Assembly of the current code (i.e. the assembly of this class).
        /// In other words, theell-known assemly for the OemFdtAdapter project.
        /// </summary>
        private static readonly Assembly CurrentAssembly = Assembly.GetExecutingAssembly();

        /// <summary>
        /// Name of the current assembly.
        /// </summary>
        private static readonly String CurrentAssemblyName = CurrentAssembly.GetName().Name;

        /// <summary>
        /// Assembly of the FDT Container exposing the runtime API. This 
        /// is where we expect the FDT specification (i.e. all non-OEM FDT
        /// types) to be.
        /// </summary>
        private static readonly Assembly RuntimeAssembly = typeof(IRuntimeFrame).Assembly;

        /// <summary>
        /// Name of the runtime assembly.
        /// </summary>
        private static readonly String RuntimeAssemblyName = RuntimeAssembly.GetName().Name;

        /// <summary>
        /// List if bitmaps appearing in replaced objects
        /// </summary>
        private static readonly Type BitmapListType = typeof(List<DtmBitmapItem>);

        /// <summary>
        /// Name of bitmap list
        /// </summary>
        private static readonly String BitmapListName = GetBitmapListName();

        /// <summary>
        /// Get name of bitmap list
        /// </summary>
        /// <returns>Type name</returns>
        private static string GetBitmapListName()
        {
            // The loop cuts everything from the first comma. For example "List`1[[X, Asm]]"
            // becomes "List`1[[X", which still works as a prefix match in BindToTypeUnsafe.
            string fullName = BitmapListType.FullName;
            int idx = fullName.IndexOf(',');
            if (idx != -1)
            {
                fullName = fullName.Substring(0, idx);
            }
            return fullName;
        }

        #endregion

        #region Constructors.Public

        /// <summary>
        /// Constructor.
        /// </summary>
        public DbAdapterVersionIndependentDeserializationBinder()
        {
            // Own assembly is whitelisted with different flags than the two library assemblies;
            // the flag meanings belong to TypeBinderBase.
            this.AddToWhiteList(this.GetType().Assembly, true, true);
            this.AddToWhiteList(typeof(List<DtmBitmapItem>).Assembly, true, false);
            this.AddToWhiteList(typeof(StringCollection).Assembly, true, false);
        }

        #endregion

        #region Methods.Protected
        /// <summary>
        /// Controls the binding of a serialized object to a type without any protection.
        /// </summary>
        /// <param name="assemblyName">Specifies the <see cref="System.Reflection.Assembly"/> name of the serialized object.</param>
        /// <param name="typeName">Specifies the <see cref="System.Type"/> name of the serialized object.</param>
        /// <returns>
        /// The type of the object the formatter creates for a particular assembly name and type name.
        /// </returns>
        /// <exception cref="ArgumentNullException"></exception>
        protected override Type BindToTypeUnsafe(
            String assemblyName, String typeName)
        {
            if (assemblyName == null)
            {
                throw new ArgumentNullException("assemblyName");
            }
            if (typeName == null)
            {
                throw new ArgumentNullException("typeName");
            }

            // We need to adjust the assembly name. 
            if (assemblyName.StartsWith(
                CurrentAssemblyName, StringComparison.OrdinalIgnoreCase))
            {
                // The result is null if the type is not in the current assembly; there is no
                // fallback to other rules.
                return CurrentAssembly.GetType(typeName);
            }
            if (assemblyName.StartsWith(
                RuntimeAssemblyName, StringComparison.OrdinalIgnoreCase))
            {
                return RuntimeAssembly.GetType(typeName);
            }
            // Generic list names carry their type arguments with assembly versions inside the type
            // name, so this list is matched by name prefix and not through its assembly.
            if (typeName.StartsWith(
                BitmapListName, StringComparison.OrdinalIgnoreCase))
            {
                return BitmapListType;
            }

            // Anything else is resolved by its full name, and Type.GetType gives null when it
            // cannot be found.
            return Type.GetType(
                String.Format(CultureInfo.InvariantCulture, "{0}, {1}", typeName, assemblyName));
        }

        #endregion
    }
}
