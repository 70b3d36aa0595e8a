/*
 * Takes an XML string and looks up a device's HTML file name by its id.
 */
namespace MelmeNix.Application.Services
{
    public interface IPdfReportXmlAnalyser
    {
        void Initialize(string xmlFileString);

        string GetDeviceHtmlFileNameByDeviceId(string deviceId);
    }
}
