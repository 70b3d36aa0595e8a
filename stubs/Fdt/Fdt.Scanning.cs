// Stand-in for the FDT standard's scanning types, written from the repo's callers (085 scanning, 086 device matching).
using System;
using System.Runtime.Serialization;
using Fdt.Dtm;

namespace Fdt.Dtm
{
    /// <summary>
    /// One identification value read from a scanned device, with the data type it is given in.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ScanIdentAttribute : FdtDatatype<ScanIdentAttribute>
    {
        public ScanIdentAttribute()
        {
        }

        public ScanIdentAttribute(string value, string dataType)
        {
            Value = value;
            DataType = dataType;
        }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public string DataType { get; set; }
    }
}

namespace Fdt.Communication
{
    /// <summary>
    /// A communication channel that scans its bus for the devices connected to it.
    /// </summary>
    public interface IScanning
    {
        /// <summary>
        /// Starts a scan for devices speaking the protocol; partial results come through the
        /// progress callback.
        /// </summary>
        IAsyncResult BeginScan(Guid protocolId, ProgressCallback<FdtList<DeviceScanInfo>> progressCallback, AsyncCallback asyncCallback, object state);

        void CancelScan(IAsyncResult asyncResult);

        FdtList<DeviceScanInfo> EndScan(IAsyncResult asyncResult);
    }
}
