/*
 * Holds the database table names, each matching the Table attribute on its entity class, along
 * with the maximum column lengths for the binary and XML data clips.
 */
namespace SydaRio.FdtContainer.Fdt2DbAdapter.Database
{
    static class DatabaseConstants
    {
        public static class XmlDataTable
        {
            /// <summary>
            /// The table is named XmlData, not XmlDataTable, which matches the XmlData entity.
            /// </summary>
            public const string Name = "XmlData";
        }

        public static class TopologyTable
        {
            public const string Name = "TopologyTable";
        }

        public static class DTMTable
        {
            public const string Name = "DTMTable";
        }

        public static class ProjectTable
        {
            public const string Name = "ProjectTable";
        }

        public static class BinaryDataTable
        {
            public const string Name = "BinaryData";
        }

        public static class DTMInstanceDataTable
        {
            public const string Name = "DTMInstanceDataTable";
        }

        public const int BinaryDataColumnMaxLength = 8000;
        public const int XmlDataColumnMaxLength = 4000;
    }
}
