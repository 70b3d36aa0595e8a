using System;
using System.Reflection;

namespace MelmeNix.Runtime.BackwardCompatible
{
    /// <summary>
    /// A trusted assembly of a type white list: decides whether a stored assembly name is it.
    /// </summary>
    internal abstract class AssemblyEntry
    {
        private readonly bool m_checkVersion;
        private readonly TypeBindingPolicy m_typeBindingPolicy;
        protected AssemblyName m_assemblyName;
        protected string m_simpleAssemblyName;
        protected byte [ ] m_pk;
        protected bool m_isAssemblyPartiallyQualified;

        protected AssemblyEntry (bool checkVersion, TypeBindingPolicy typeBindingPolicy)
        {
            this.m_checkVersion = checkVersion;
            this.m_typeBindingPolicy = typeBindingPolicy ?? new TypeBindingPolicy ();
        }

        public virtual string GetFullName ()
        {
            return this.GetSimpleName ();
        }

        public virtual string GetSimpleName ()
        {
            return this.m_assemblyName != null ? this.m_assemblyName.Name : this.m_simpleAssemblyName;
        }

        /// <summary>
        /// True when the stored assembly is this one, and, where versions are checked, of the
        /// same version.
        /// </summary>
        public bool Matches (AssemblyName castingName)
        {
            if (!this.MatchesAssembly (castingName))
            {
                return false;
            }

            if (this.m_checkVersion && this.m_assemblyName != null && this.m_assemblyName.Version != null && castingName.Version != null)
            {
                return this.m_assemblyName.Version == castingName.Version;
            }

            return true;
        }

        protected TypeBindingPolicy GetPolicy ()
        {
            return this.m_typeBindingPolicy;
        }

        /// <summary>
        /// An entry that names no token accepts any token.
        /// </summary>
        protected bool EqualsPublicKeyToken (byte [ ] publicKeyToken)
        {
            if (this.m_pk == null || this.m_pk.Length == 0)
            {
                return true;
            }

            if (publicKeyToken.Length != this.m_pk.Length)
            {
                return false;
            }

            for (int i = 0; i < publicKeyToken.Length; i++)
            {
                if (publicKeyToken [ i ] != this.m_pk [ i ])
                {
                    return false;
                }
            }

            return true;
        }

        protected abstract bool MatchesAssembly (AssemblyName castingName);
    }
}
