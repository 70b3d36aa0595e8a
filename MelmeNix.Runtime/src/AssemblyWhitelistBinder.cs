/*
 * Matches an assembly named in serialized data against one whitelist entry, in two forms: an entry
 * built from a full AssemblyName, and an entry built from a simple name plus a hex public-key
 * token string. Both override MatchesAssembly. They compare names ignoring case and, where a token
 * is involved, leave the token comparison to EqualsPublicKeyToken and the policy check to
 * GetPolicy, both from the AssemblyEntry base. A candidate without a public-key token is rejected
 * by an exception when the policy's CheckPublicKeyToken is set, and is otherwise accepted on its
 * name alone.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using MelmeNix.Runtime.BackwardCompatible;

internal abstract partial class AssemblyWhitelistBinder : SerializationBinder
{
    #region TypeName Assembly URN definitions
    private sealed class StrongNameAssemblyBinder : AssemblyEntry
    {
        public StrongNameAssemblyBinder (AssemblyName assemblyName, bool isPartiallyQualified, bool checkVersion, TypeBindingPolicy typeBindingPolicy)
            : base (checkVersion, typeBindingPolicy)
        {
            this.m_isAssemblyPartiallyQualified = isPartiallyQualified;
            this.m_assemblyName = assemblyName;
            // The token of the configured name is kept in m_pk, which the partially qualified
            // branch of MatchesAssembly compares candidates against.
            this.m_pk = m_assemblyName.GetPublicKeyToken ();
        }

        public override string GetFullName ()
        {
            return this.m_assemblyName.FullName;
        }

        /// <summary>
        /// A partially qualified entry matches on simple name plus token. Otherwise the whole
        /// display name, including version, culture and token, must be equal ignoring case.
        /// </summary>
        protected override bool MatchesAssembly (AssemblyName castingName)
        {
            //Nur Assemblyname muss gleich sein-Rest unwichtig !
            if (m_isAssemblyPartiallyQualified)
            {
                if (!String.Equals (m_assemblyName.Name, castingName.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                byte [ ] p_pk = castingName.GetPublicKeyToken ();

                // A candidate without a token fails with an exception if the policy demands
                // tokens; otherwise the name match alone is enough.
                if (p_pk == null)
                {
                    if (this.GetPolicy ().CheckPublicKeyToken)
                    {
                        throw new InvalidOperationException ("PublicKeyToken in assembly: " + castingName.FullName + " is missing!");
                    }

                    return true;
                }

                return EqualsPublicKeyToken (p_pk);
            }

            // A full match is a plain string comparison, so no token check happens on this path.
            if (!String.Equals (this.m_assemblyName.FullName, castingName.FullName, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return true;
        }
    }

    private sealed class SimpleNameAssemblyBinder : AssemblyEntry
    {
        internal SimpleNameAssemblyBinder (string assemblyName, string publicKeyToken, bool checkVersion, TypeBindingPolicy typeBindingPolicy)
            : base (checkVersion, typeBindingPolicy)
        {
            m_simpleAssemblyName = assemblyName;
            // Any parse failure, including a null token string, reaches the caller as an
            // ArgumentException that names publicKeyToken.
            try
            {
                this.m_pk = ParsePublicKeyToken (publicKeyToken);
            }
            catch (Exception)
            {
                throw new ArgumentException ("PublicKeyToken is invalid", "publicKeyToken");
            }

            // A valid token is exactly 8 bytes, that is 16 hex digits after any prefix. An empty
            // string parses to 0 bytes and is rejected here.
            if (m_pk.Length != 8)
            {
                throw new ArgumentException ("PublicKeyToken must be 8 bytes", "publicKeyToken");
            }
        }

        public override string GetSimpleName ()
        {
            return this.m_simpleAssemblyName;
        }

        protected override bool MatchesAssembly (AssemblyName castingName)
        {
            // The name must match ignoring case before the token is looked at.
            if (!String.Equals (this.m_simpleAssemblyName, castingName.Name, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // A candidate without a token falls back on the policy; a candidate with a token must
            // equal the stored one.
            byte [ ] temp = castingName.GetPublicKeyToken ();
            if (temp == null)
            {
                if (this.GetPolicy ().CheckPublicKeyToken)
                {
                    throw new InvalidOperationException ("PublicKeyToken in assembly: " + castingName.FullName + " is missing!");
                }

                return true;
            }

            return EqualsPublicKeyToken (temp);
        }

        private static byte [ ] ParsePublicKeyToken (string value)
        {
            // Removes the prefix wherever it occurs, then reads two hex digits per byte:
            // "PublicKeyToken=0011223344556677" becomes the 8 bytes 00 11 22 33 44 55 66 77. With
            // an odd digit count the last digit is dropped, because Length / 2 rounds down.
            value = value.Replace ("PublicKeyToken=", string.Empty);
            byte [ ] buffer = new byte [ value.Length / 2 ];
            for (int i = 0; i < buffer.Length; i++)
            {
                string item = value.Substring (i * 2, 2);
                buffer [ i ] = byte.Parse (item, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            return buffer;
        }
    }
    #endregion
}
