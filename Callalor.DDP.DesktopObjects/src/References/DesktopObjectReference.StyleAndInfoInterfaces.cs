using System;
using System.Xml;

namespace Callalor.DDP.DesktopObjects.References
{
    /// <summary>
    /// Identifies how a reference names its target. Undefined comes first, so it is the default
    /// value of this enum.
    /// </summary>
    public enum DesktopObjectReferenceStyle
    {
        // This value is used to flag that there is no object reference
        // associated with this badge.
        Undefined,

        // Use this style to define direct object references within
        // Xml files.
        DirectObject,

        // Use this style to define held object references within
        // Xml files.
        ReferenceByGUID,

        // Use this style to define user-friendly name references within
        // Xml files.
        ReferenceByUserFriendlyName,

        // Use this style to define local reference by access path within
        // Xml files.
        LocalReferenceByAccessPath,

        // Use this style to define global reference by access path within
        // Xml files.
        GlobalReferenceByAccessPath,


        // Use this style to define a local reference with
        // object type and object name in its Xml file.
        LocalReferenceByTypeAndName,


        // Use this style to define a global reference with
        // object type and object name in its Xml file.
        GlobalReferenceByTypeAndName
    }

    /// <summary>
    /// Wraps a reference; ReferenceStyle selects which specific info interface ReferenceInfo holds.
    /// </summary>
    public interface IDesktopObjectReferenceInfo : IReferenceInfo
    {
        /// <summary>
        /// The style that decides how ReferenceInfo is to be read.
        /// </summary>
        DesktopObjectReferenceStyle ReferenceStyle { get; }

        /// <summary>
        /// The style-specific reference data.
        /// </summary>
        IReferenceInfo ReferenceInfo { get; }
    }

    /// <summary>
    /// A reference holding the target object itself.
    /// </summary>
    public interface IDirectObjectReferenceInfo : IReferenceInfo
    {
        /// <summary>
        /// The referenced object itself, held directly rather than looked up.
        /// </summary>
        object DirectObject { get; }
    }

    /// <summary>
    /// A global reference by access path; the GUID qualifies the path.
    /// </summary>
    public interface IGlobalReferenceByAccessPathInfo : IReferenceInfo
    {
        /// <summary>
        /// The path to the target.
        /// </summary>
        string AccessPath { get; }

        /// <summary>
        /// The GUID string that qualifies the global reference.
        /// </summary>
        string GUID { get; }
    }

    /// <summary>
    /// A global reference by type and name; the GUID qualifies the lookup.
    /// </summary>
    public interface IGlobalReferenceByTypeAndNameInfo : IReferenceInfo
    {
        /// <summary>
        /// The GUID string that qualifies the global reference.
        /// </summary>
        string GUID { get; }

        /// <summary>
        /// The name of the target object.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The type of the target object.
        /// </summary>
        Type ObjectType { get; }
    }

    /// <summary>
    /// A local reference by access path; unlike the global form, it has no GUID.
    /// </summary>
    public interface ILocalReferenceByAccessPathInfo : IReferenceInfo
    {
        /// <summary>
        /// The local path to the target.
        /// </summary>
        string AccessPath { get; }
    }

    /// <summary>
    /// A local reference by type and name; unlike the global form, it has no GUID.
    /// </summary>
    public interface ILocalReferenceByTypeAndNameInfo : IReferenceInfo
    {
        /// <summary>
        /// The name of the target object.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The type of the target object.
        /// </summary>
        Type ObjectType { get; }
    }

    /// <summary>
    /// A reference held by GUID alone.
    /// </summary>
    public interface IReferenceByGUIDInfo : IReferenceInfo
    {
        /// <summary>
        /// The GUID string of the target.
        /// </summary>
        string GUID { get; }
    }

    /// <summary>
    /// A reference by user-friendly name.
    /// </summary>
    public interface IReferenceByUserFriendlyNameInfo : IReferenceInfo
    {
        /// <summary>
        /// The user-friendly name of the target.
        /// </summary>
        string UserFriendlyName { get; }
    }
}
