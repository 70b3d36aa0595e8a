/*
 * Device page helper whose base XML is an empty FDT root declaring the fdt prefix.
 */
namespace MelmeNix.Application.HTMLExport
{
    /// <summary>
    /// DeviceParameterPageXmlHelper class
    /// </summary>
    public class DeviceParameterPageXmlHelper : DevicePageXmlHelper
    {
        protected override string BaseXml =>
            "<FDT xmlns:fdt='x-schema:FDTDataTypesSchema.xml'>\r\n\r\n</FDT>";
    }
}
