using System;

namespace MelmeNix.Runtime.Callbacks
{
    /// <summary>
    /// Creates the runtime's helper objects for callers outside the runtime.
    /// </summary>
    public interface IRuntimeFactory
    {
        /// <summary>
        /// The type information a DTM instance of this catalogue device type is created from.
        /// </summary>
        ITypeInfoProvider CreateTypeInfoProvider (IDeviceTypeInfoEntry deviceTypeInfo);

        /// <summary>
        /// A key naming the device type the same way in the catalogue and in projects.
        /// </summary>
        string BuildDeviceTypeIdentifier (IDeviceTypeInfoEntry deviceTypeInfo);

        string BuildDeviceTypeIdentifier (ITypeInfoProvider typeInfoProvider);
    }

    public interface IRuntimeFactoryFdt1 : IRuntimeFactory
    {
        IFdt1Validator CreateFdt1Validator (string fdtSchemaPath, bool validateForFdtXmlSchema);
    }

    public interface IRuntimeFactoryFdt2 : IRuntimeFactory
    {
    }

    public interface IRuntimeFactoryFdt3 : IRuntimeFactory
    {
    }

    /// <summary>
    /// The runtime frame with its FDT 1.2 parts.
    /// </summary>
    public interface IRuntimeFrameFdt1 : IRuntimeFrame
    {
        IRuntimeFactoryFdt1 RuntimeFactoryFdt1 { get; }

        void UpdateFdtSchemaPath (Uri fdtSchemaPath);
    }

    public interface IRuntimeFrameFdt2 : IRuntimeFrame
    {
        IRuntimeFactoryFdt2 RuntimeFactoryFdt2 { get; }
    }

    public interface IRuntimeFrameFdt3 : IRuntimeFrame
    {
        IRuntimeFactoryFdt3 RuntimeFactoryFdt3 { get; }
    }

    /// <summary>
    /// Checks FDT 1.2 XML documents against the FDT schemas.
    /// </summary>
    public interface IFdt1Validator
    {
        bool Validate (string xmlDocument, out string errorMessage);
    }
}
