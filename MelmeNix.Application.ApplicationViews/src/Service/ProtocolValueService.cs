/*
 * Builds the protocol text for a device type by copying its required and supported protocol
 * entries into lists and handing them to the imported protocols provider.
 */
using MelmeNix.Application.ApplicationViews.ServiceInterface;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// 协议值服务实现类
    /// </summary>
    [Export(typeof(IProtocolValueService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProtocolValueService : IProtocolValueService
    {
        ///<summary>
        /// 协议提供者导入
        /// </summary>
        [Import]
        public IProtocolsProvider ProtocolsProvider { get; set; }

        /// <summary>
        /// 获取协议值
        /// </summary>
        /// <param name="deviceTypeInfoEntry">
        ///	设备类型条目
        ///</param>
        /// <returns>
        /// 协议值
        /// </returns>
        public string GetProtocolValue(IDeviceTypeInfoEntry deviceTypeInfoEntry)
        {
            // deviceTypeInfoEntry must not be null. Both collections must also be non-null,
            // because List.AddRange throws on null, so the provider's one-null case cannot arise
            // from here.
            List<IProtocolEntry> requiredProtocols = new List<IProtocolEntry>();
            requiredProtocols.AddRange(deviceTypeInfoEntry.RequiredProtocols);
            List<IProtocolEntry> supportedProtocols = new List<IProtocolEntry>();
            supportedProtocols.AddRange(deviceTypeInfoEntry.SupportedProtocols);
            // ProtocolsProvider is filled by MEF property import and must be set before this call.
            return ProtocolsProvider.GetAllProtocolsName(requiredProtocols, supportedProtocols);
        }
    }
}
