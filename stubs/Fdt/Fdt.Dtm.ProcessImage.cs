// Stand-in for the FDT standard's process image types (namespace Fdt.Dtm.ProcessImage), written from the repo's callers.
using System;
using System.Runtime.Serialization;

namespace Fdt.Dtm.ProcessImage
{
    [Serializable]
    [DataContract]
    public class ProcessDataInfo : FdtDatatype<ProcessDataInfo>
    {
    }

    public interface IProcessData
    {
        IAsyncResult BeginGetProcessData(Guid protocolId, AsyncCallback callback, object asyncState);

        ProcessDataInfo EndGetProcessData(IAsyncResult asyncResult);
    }

    public interface IProcessImage
    {
    }
}
