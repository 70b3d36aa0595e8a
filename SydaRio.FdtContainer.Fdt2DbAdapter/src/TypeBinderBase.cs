/*
 * Guards deserialization type binding with an assembly whitelist. Derived classes register
 * assemblies through AddToWhiteList and do the actual lookup in BindToTypeUnsafe. BindToType
 * rejects any assembly without a matching entry. For entries not marked well known, it also loads
 * the type reflection-only and rejects classes whose serialization constructor carries
 * SecurityCriticalAttribute. During that load, dependencies resolve through ResolveReflectionOnly,
 * which applies the same whitelist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;

namespace SydaRio.FdtContainer.Fdt2DbAdapter
{
    abstract class TypeBinderBase : SerializationBinder
    {
        #region Whitelist entry

        private class WhiteListEntry
        {
            private readonly AssemblyName _assemblyName;
            /// <summary>
            /// When true, Compare ignores version and culture and matches on simple name plus
            /// public key token; when false, the full display name must match, ignoring case.
            /// </summary>
            private readonly bool _ignoreVersion;
            private readonly byte[] _publicKeyToken;

            public WhiteListEntry(AssemblyName assemblyName, bool ignoreVersion, bool isWellKnown)
            {
                _assemblyName = assemblyName;
                _ignoreVersion = ignoreVersion;
                IsWellKnown = isWellKnown;
                _publicKeyToken = _assemblyName.GetPublicKeyToken();
            }

            public bool IsWellKnown
            {
                get;
            }

            public bool Compare(string assemblyName)
            {
                if (!_ignoreVersion)
                {
                    return string.Equals(_assemblyName.FullName, assemblyName, StringComparison.OrdinalIgnoreCase);
                }

                var otherAssemblyName = new AssemblyName(assemblyName);

                if (!string.Equals(_assemblyName.Name, otherAssemblyName.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                return ComparePublicKeyToken(otherAssemblyName);
            }

            private bool ComparePublicKeyToken(AssemblyName assemblyName)
            {
                byte[] publicKeyToken = assemblyName.GetPublicKeyToken();

                // An incoming name with no token information throws instead of returning false,
                // which aborts the whole bind.
                if (publicKeyToken == null)
                {
                    throw new InvalidOperationException("The public key token of the assembly <" + assemblyName.FullName + "> is null.");
                }

                if (_publicKeyToken == null)
                {
                    return false;
                }

                if (_publicKeyToken.Length != publicKeyToken.Length)
                {
                    return false;
                }

                return _publicKeyToken.SequenceEqual(publicKeyToken);
            }
        }

        #endregion

        private readonly List<WhiteListEntry> _whiteListEntries;

        protected TypeBinderBase()
        {
            _whiteListEntries = new List<WhiteListEntry>();
        }

        /// <summary>
        /// Entries are checked in insertion order, and BindToType takes IsWellKnown from the first
        /// match, so if one assembly is added twice the earlier flag wins.
        /// </summary>
        protected void AddToWhiteList(Assembly assembly, bool ignoreVersion, bool isWellKnown)
        {
            _whiteListEntries.Add(new WhiteListEntry(assembly.GetName(), ignoreVersion, isWellKnown));
        }

        public sealed override Type BindToType(string assemblyName, string typeName)
        {
            if (!_whiteListEntries.Any(it => it.Compare(assemblyName)))
            {
                throw new InvalidOperationException("Attempt to deserialize an unsupported type.");
            }

            if (!_whiteListEntries.First(it => it.Compare(assemblyName)).IsWellKnown)
            {
                try
                {
                    // Attached only for this check, so assemblies pulled in by the reflection-only
                    // load are also whitelisted; the finally detaches it even if loading throws.
                    AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += ResolveReflectionOnly;

                    // The policy-applied name is also what BindToTypeUnsafe receives, so derived
                    // classes may see a name rewritten by binding policy.
                    assemblyName = AppDomain.CurrentDomain.ApplyPolicy(assemblyName);
                    Type type = Assembly.ReflectionOnlyLoad(assemblyName).GetType(typeName);
                    // Only classes are checked, and the constructor search includes non-public
                    // ones. Attributes are read through CustomAttributeData because a
                    // reflection-only type cannot create attribute instances.
                    bool securityCritical = type.IsClass
                        && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, CallingConventions.Any, new[] { typeof(SerializationInfo), typeof(StreamingContext) }, null) is { } constructor
                        && CustomAttributeData.GetCustomAttributes(constructor).Any(attributeData => attributeData.Constructor.DeclaringType == typeof(SecurityCriticalAttribute));

                    if (securityCritical)
                    {
                        throw new InvalidOperationException("Attempt to deserialize a security critical type.");
                    }
                }
                finally
                {
                    AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= ResolveReflectionOnly;
                }
            }

            return BindToTypeUnsafe(assemblyName, typeName);
        }

        /// <summary>
        /// Called only after the whitelist check, and for entries not marked well known also the
        /// security check, has passed; it does the real type lookup.
        /// </summary>
        protected abstract Type BindToTypeUnsafe(string assemblyName, string typeName);

        private Assembly ResolveReflectionOnly(object sender, ResolveEventArgs args)
        {
            // A dependency outside the whitelist aborts the whole load with
            // InvalidOperationException.
            if (!_whiteListEntries.Any(it => it.Compare(args.Name)))
            {
                throw new InvalidOperationException("Attempt to deserialize an unsupported type.");
            }

            return Assembly.ReflectionOnlyLoad(AppDomain.CurrentDomain.ApplyPolicy(args.Name));
        }
    }
}
