namespace MelmeNix.Runtime.Persistence.Version300
{
    /// <summary>
    /// Names of the assemblies and classes that engineering data of version 3.0 was written with.
    /// The reader maps them to the classes of today.
    /// </summary>
    internal static class StringLiterals
    {
        internal static class Constants
        {
            /// <summary>
            /// The interfaces assembly of the version 3.x runtime.
            /// </summary>
            public const string FDT_VERSION_3_X_INTERFACES_ASSEMBLY_NAME = "RuntimeFrame.Interfaces";

            /// <summary>
            /// The device dedicated interfaces assembly of the version 3.x runtime.
            /// </summary>
            public const string FDT_VERSION_3_X_INTERFACES_DEVICE_DEDICATED_ASSEMBLY_NAME = "RuntimeFrame.Interfaces.Device";

            public const string MS_FRAMEWORK_BASE_CLASSES_ASSEMBLY_NAME = "System";

            public const string MS_FRAMEWORK_DRAWING_ASSEMBLY_NAME = "System.Drawing";
        }

        internal static class ClassNames
        {
            internal static class MelmeNix
            {
                public const string BusAddress = "MelmeNix.Runtime.BusAddress";

                public const string BusAddressCollection = "MelmeNix.Runtime.BusAddress[]";

                public const string FDTVersion = "MelmeNix.Runtime.FDTVersion";

                public const string TopologyNodeType = "MelmeNix.Runtime.TopologyNodeType";
            }

            internal static class SydaRio
            {
                public const string StringCollection = "System.Collections.Specialized.StringCollection";
            }

            internal static class MsFramwork
            {
                public const string IconImage = "System.Drawing.Icon";

                public const string IconSizeStruct = "System.Drawing.Size";
            }
        }
    }
}
