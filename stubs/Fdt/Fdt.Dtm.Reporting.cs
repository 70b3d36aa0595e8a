// Stand-in for the FDT standard's reporting types (namespace Fdt.Dtm.Reporting), written from the repo's callers.
using System;
using System.Runtime.Serialization;

namespace Fdt.Dtm.Reporting
{
    /// <summary>
    /// An entry of a DTM's report list.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(ReportGroup))]
    [KnownType(typeof(ExecutableReport))]
    public abstract class ReportItem
    {
        [DataMember]
        public string Label { get; set; }
    }

    [Serializable]
    [DataContract]
    public class ReportGroup : ReportItem
    {
        public ReportGroup()
        {
            ReportItems = new FdtList<ReportItem>();
        }

        [DataMember]
        public FdtList<ReportItem> ReportItems { get; set; }
    }

    [Serializable]
    [DataContract]
    public class ExecutableReport : ReportItem
    {
        [DataMember]
        public int ReportId { get; set; }

        [DataMember]
        public ApplicationId? ApplicationId { get; set; }

        [DataMember]
        public bool ContainsOnlineData { get; set; }

        [DataMember]
        public int LinkedFunctionId { get; set; }
    }
    /// <summary>
    /// The reports a DTM offers.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ReportInfo : FdtDatatype<ReportInfo>
    {
        public ReportInfo()
        {
            AvailableReports = new FdtList<ReportItem>();
        }

        [DataMember]
        public FdtList<ReportItem> AvailableReports { get; set; }
    }
}
