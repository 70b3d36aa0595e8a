using System;

namespace SydaRio.BinarySerialization.TypeBinders
{
    /// <summary>
    /// The types a <see cref="MmBinaryFormatter"/> may restore.
    /// </summary>
    public interface ITypeWhiteList
    {
        /// <summary>
        /// Trusts every type of an assembly, given by its simple or its full display name.
        /// </summary>
        /// <param name="assemblyName">Simple name or display name of the assembly.</param>
        /// <param name="isPartiallyQualified">True: only the simple name and the public key token are compared.</param>
        /// <param name="checkVersion">True: the version of the stored assembly must match.</param>
        void AddTrustedAssembly (string assemblyName, bool isPartiallyQualified, bool checkVersion);

        /// <summary>
        /// Trusts every type of the assembly with this simple name and public key token.
        /// </summary>
        void AddTrustedAssembly (string simpleAssemblyName, string publicKeyToken, bool checkVersion);

        /// <summary>
        /// Trusts one type, stored under its own name and assembly.
        /// </summary>
        void AddTrustedType (Type type, bool checkVersion);

        /// <summary>
        /// Restores a type stored under another (older) name or assembly as <paramref name="targetType"/>.
        /// </summary>
        void AddTrustedTypeMapping (string storedTypeName, string storedAssemblyName, bool isPartiallyQualified, Type targetType);
    }
}
