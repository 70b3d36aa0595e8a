/*
 * Resolves a stored assembly and type name to a Type in three stages, tried in order: explicit
 * name mappings, then individually trusted types, then any type found in a trusted assembly. A
 * pair that passes none of them ends in a SerializationException. The Add methods fill the three
 * lists that BindToType reads. Every assembly entry shares the one binding policy given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using MelmeNix.Runtime.BackwardCompatible;

/// <summary>
/// Binds stored type names to types, only for trusted assemblies, trusted types and mapped names.
/// </summary>
internal abstract partial class AssemblyWhitelistBinder
{
    private readonly TypeBindingPolicy m_policy;
    private readonly List<AssemblyEntry> m_trustedAssemblies = new List<AssemblyEntry> ();
    private readonly List<KeyValuePair<Type, bool>> m_trustedTypes = new List<KeyValuePair<Type, bool>> ();
    private readonly List<TypeMapping> m_typeMappings = new List<TypeMapping> ();

    protected AssemblyWhitelistBinder (TypeBindingPolicy typeBindingPolicy)
    {
        // A null policy is replaced by a default one, so every assembly entry always receives a
        // policy.
        this.m_policy = typeBindingPolicy ?? new TypeBindingPolicy ();
    }

    public void AddTrustedAssembly (string assemblyName, bool isPartiallyQualified, bool checkVersion)
    {
        // The AssemblyName constructor parses the display name and throws if it is malformed.
        this.m_trustedAssemblies.Add (new StrongNameAssemblyBinder (new AssemblyName (assemblyName), isPartiallyQualified, checkVersion, this.m_policy));
    }

    public void AddTrustedAssembly (string simpleAssemblyName, string publicKeyToken, bool checkVersion)
    {
        this.m_trustedAssemblies.Add (new SimpleNameAssemblyBinder (simpleAssemblyName, publicKeyToken, checkVersion, this.m_policy));
    }

    public void AddTrustedType (Type type, bool checkVersion)
    {
        this.m_trustedTypes.Add (new KeyValuePair<Type, bool> (type, checkVersion));
    }

    public void AddTrustedTypeMapping (string storedTypeName, string storedAssemblyName, bool isPartiallyQualified, Type targetType)
    {
        // The version check is always off for mappings, so the stored assembly's version never
        // blocks a redirection.
        var entry = new StrongNameAssemblyBinder (new AssemblyName (storedAssemblyName), isPartiallyQualified, false, this.m_policy);
        this.m_typeMappings.Add (new TypeMapping (storedTypeName, entry, targetType));
    }

    public override Type BindToType (string assemblyName, string typeName)
    {
        var storedAssembly = new AssemblyName (assemblyName);

        foreach (TypeMapping mapping in this.m_typeMappings)
        {
            // The type name comparison is ordinal and case-sensitive. When several mappings match,
            // the one registered first wins.
            if (string.Equals (mapping.StoredTypeName, typeName, StringComparison.Ordinal) && mapping.Assembly.Matches (storedAssembly))
            {
                return mapping.TargetType;
            }
        }

        foreach (KeyValuePair<Type, bool> trusted in this.m_trustedTypes)
        {
            Type type = trusted.Key;
            if (!string.Equals (type.FullName, typeName, StringComparison.Ordinal))
            {
                continue;
            }

            AssemblyName ownName = type.Assembly.GetName ();
            if (string.Equals (ownName.Name, storedAssembly.Name, StringComparison.OrdinalIgnoreCase)
                && (!trusted.Value || storedAssembly.Version == null || storedAssembly.Version == ownName.Version))
            {
                return type;
            }
        }

        foreach (AssemblyEntry entry in this.m_trustedAssemblies)
        {
            if (entry.Matches (storedAssembly))
            {
                // The full stored name is tried first. If it does not load, for example because
                // the stored version differs from the installed one, the simple name is tried.
                // With throwOnError false, Type.GetType returns null instead of throwing, so the
                // next entry is tried.
                Type type = Type.GetType (typeName + ", " + assemblyName, false) ?? Type.GetType (typeName + ", " + storedAssembly.Name, false);
                if (type != null)
                {
                    return type;
                }
            }
        }

        // Reached only when no mapping, trusted type or trusted assembly yields a type.
        throw new SerializationException ("Type '" + typeName + "' of assembly '" + assemblyName + "' is not white-listed.");
    }

    /// <summary>
    /// Redirects one stored type name, within a matching assembly, to a fixed target type.
    /// </summary>
    private sealed class TypeMapping
    {
        public TypeMapping (string storedTypeName, AssemblyEntry assembly, Type targetType)
        {
            this.StoredTypeName = storedTypeName;
            this.Assembly = assembly;
            this.TargetType = targetType;
        }

        public string StoredTypeName { get; private set; }

        public AssemblyEntry Assembly { get; private set; }

        public Type TargetType { get; private set; }
    }
}
