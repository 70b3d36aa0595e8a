/*
 * Registers the services and loads or saves the runtime XML configuration; the save takes either a
 * string or an XmlDocument.
 */
namespace MelmeNix.Application.Services
{
    using System.Xml;

    public interface IBaseAppServiceRegister
    {
        void RegisterServices(bool firstTimeRunning);

        string GetRuntimeConfiguration(bool loadFactorySettings);

        void SaveXmlConfiguration(string xmlConfiguration);

        void SaveXmlConfiguration(XmlDocument xmlConfiguration);
    }
}
