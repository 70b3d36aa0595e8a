/*
 * Produces display names for protocols and comma-separated protocol lists for device list items,
 * type-info providers and raw required/supported collections. Each name is resolved in up to three
 * steps: first the protocol handlers manager, then a built-in table keyed by protocol GUID, then
 * the entry's own name. The list builders merge required and supported protocols, drop duplicate
 * entries and join the resolved names with commas. They throw only when both collections are null.
 * The overloads for list items and type-info providers forward their two collections to whichever
 * list builder matches their element type.
 */
namespace MelmeNix.Application.ApplicationViews.Service
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;

    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Extension;
    using MelmeNix.Application.Services;

    using MelmeNix.Runtime;

    /// <summary>
    /// 协议提供者类
    /// </summary>
    [Export(typeof(IProtocolsProvider))]
    public class ProtocolsProvider : IProtocolsProvider
    {
        /// <summary>
        /// 协议格式化字符串
        /// </summary>
        private const string ProtocolFormation = "{0},";

        /// <summary>
        /// 没有协议的提示资源字符串
        /// </summary>
        private const string ProtocolsEmptyResource =
            @"MelmeNix.Application.Resources:Ui.ApplicationResource:ApplicationViews_Text_ProtocolsEmpty";

        /// <summary>
        /// 本地化服务
        /// </summary>
        private readonly ILocalizeService _localizeService;

        /// <summary>
        /// 协议处理器管理器
        /// </summary>
        private readonly IProtocolHandlersManager _protocolHandlersManager;

        ///<summary>
        /// 协议提供者构造方法
        /// </summary>
        /// <param name="localizeService">
        /// 本地化服务
        /// </param>
        /// <param name="protocolHandlersManager">
        /// 协议处理器管理器
        /// </param>
        [ImportingConstructor]
        public ProtocolsProvider(ILocalizeService localizeService, IProtocolHandlersManager protocolHandlersManager)
        {
            // Both dependencies come from MEF and are not null-checked here.
            _localizeService = localizeService;
            _protocolHandlersManager = protocolHandlersManager;
        }

        ///<summary>
        /// 获取所有协议的名称字符串
        /// </summary>
        /// <param name="requiredProtocols">
        ///	必须协议
        ///</param>
        /// <param name="supportedProtocols">
        /// 支持协议
        /// </param>
        /// <returns>
        /// 协议名称字符串
        /// </returns>
        public string GetAllProtocolsName(IEnumerable<IProtocolEntry> requiredProtocols,
                                          IEnumerable<IProtocolEntry> supportedProtocols)
        {
            // Throws only when both collections are null; a single null collection is treated as
            // empty. The exception names requiredProtocols and carries the localized no-protocols
            // text.
            if (requiredProtocols == null && supportedProtocols == null)
            {
                throw new ArgumentNullException("requiredProtocols", _localizeService.GetLocalizedStringByFullKey(ProtocolsEmptyResource));
            }

            // The result grows by string concatenation, one name at a time.
            string appendProtocols = string.Empty;
            // Required entries are added first, so their names come ahead of the supported ones.
            List<IProtocolEntry> enumerableList = new List<IProtocolEntry>();
            if (requiredProtocols != null)
            {
                enumerableList.AddRange(requiredProtocols);
            }

            if (supportedProtocols != null)
            {
                enumerableList.AddRange(supportedProtocols);
            }

            // Distinct uses the entries' own equality, so an entry listed as both required and
            // supported appears once. Two different entries that resolve to the same name are both
            // kept.
            foreach (var protocolEntry in enumerableList.Distinct())
            {
                string wellKnownProtocolName = GetProtocolName(protocolEntry);
                // Each name is written with the trailing comma from ProtocolFormation.
                appendProtocols += ProtocolFormation.FormatWith(wellKnownProtocolName);
            }

            // With no entries the empty string is returned as is, since trimming would call
            // Substring(0, -1) and throw.
            if (string.IsNullOrEmpty(appendProtocols))
            {
                return appendProtocols;
            }

            // Drops the final comma. Example: HART and FF H1 build "HART,FF H1," and return
            // "HART,FF H1".
            return appendProtocols.Substring(0, appendProtocols.Length - 1);
        }

        /// <summary>
        /// 获取所有协议的名称字符串
        /// </summary>
        /// <param name="dtmListItem">
        /// 设备
        /// </param>
        /// <returns>
        /// 协议名称字符串
        /// </returns>
        public string GetAllProtocolsName(IDTMListItem dtmListItem)
        {
            // A null item returns an empty string instead of throwing, unlike the collection
            // overloads.
            if (dtmListItem == null)
            {
                return string.Empty;
            }

            // For a non-null item, DTMTypeInfo must not be null.
            var deviceInforProvider = dtmListItem.DTMTypeInfo;

            // The overload chosen depends on the element types of the type info's two collections;
            // if both collections are null, the list builder throws.
            return GetAllProtocolsName(
                deviceInforProvider.RequiredProtocols, deviceInforProvider.SupportedProtocols);
        }

        /// <summary>
        /// 获取协议的名称
        /// </summary>
        /// <param name="ITypeInfoProvider">
        /// Type信息提供者
        /// </param>
        /// <returns>
        /// 协议名称
        /// </returns>
        public string GetAllProtocolsName(ITypeInfoProvider ITypeInfoProvider)
        {
            // There is no null check here, so the provider passed in must not be null.
            return this.GetAllProtocolsName(ITypeInfoProvider.RequiredProtocols, ITypeInfoProvider.SupportedProtocols);
        }

        /// <summary>
        /// 获取协议的名称
        /// </summary>
        /// <param name="protocolEntry">
        /// 协议条目
        /// </param>
        /// <returns>
        /// 协议名称
        /// </returns>
        public string GetProtocolName(IProtocolEntry protocolEntry)
        {
            // Falls back to the entry's Name when neither the handlers manager nor the built-in
            // table knows the ID.
            string consistentProtocolName = GetConsistentProtocolName(protocolEntry.ProtocolId);
            if (string.IsNullOrEmpty(consistentProtocolName))
            {
                return protocolEntry.Name;
            }

            return consistentProtocolName;
        }

        /// <summary>
        /// 获取协议的名称
        /// </summary>
        /// <param name="busCategory">
        /// 协议分类
        /// </param>
        /// <returns>
        /// 协议名称
        /// </returns>
        public string GetProtocolName(BusProtocol busCategory)
        {
            // Same fallback as for protocol entries, ending at the BusProtocol's ProtocolName.
            string consistentProtocolName = GetConsistentProtocolName(busCategory.ProtocolId);
            if (string.IsNullOrEmpty(consistentProtocolName))
            {
                return busCategory.ProtocolName;
            }

            return consistentProtocolName;
        }

        /// <summary>
        /// 获取一致协议名称
        /// </summary>
        /// <param name="protocolId">
        /// 协议内码
        /// </param>
        /// <returns>
        /// 一致协议名称
        /// </returns>
        private string GetConsistentProtocolName(Guid protocolId)
        {
            // A name registered with the handlers manager takes priority over the built-in table.
            var protocolName = _protocolHandlersManager.GetProtocolName(protocolId);
            if (string.IsNullOrEmpty(protocolName))
            {
                // Guid.ToString gives lowercase hex in the hyphenated form, which the table
                // matches after upper-casing.
                return GetWellKnownNameForProtocolId(protocolId.ToString());
            }

            return protocolName;
        }

        /// <summary>
        /// 获取所有协议的名称字符串
        /// </summary>
        /// <param name="requiredProtocols">
        ///	必须协议
        ///</param>
        /// <param name="supportedProtocols">
        /// 支持协议
        /// </param>
        /// <returns>
        /// 协议名称字符串
        /// </returns>
        private string GetAllProtocolsName(IReadOnlyCollection<BusProtocol> requiredProtocols,
                                           IReadOnlyCollection<BusProtocol> supportedProtocols)
        {
            // Same rules as the IProtocolEntry list builder: it throws only when both are null,
            // adds required before supported, removes duplicate BusProtocol values by their own
            // equality and trims the trailing comma.
            if (requiredProtocols == null && supportedProtocols == null)
            {
                throw new ArgumentNullException("requiredProtocols", _localizeService.GetLocalizedStringByFullKey(ProtocolsEmptyResource));
            }

            string appendProtocols = string.Empty;
            List<BusProtocol> enumerableList = new List<BusProtocol>();
            if (requiredProtocols != null)
            {
                enumerableList.AddRange(requiredProtocols);
            }

            if (supportedProtocols != null)
            {
                enumerableList.AddRange(supportedProtocols);
            }

            // Each BusProtocol resolves through GetProtocolName(BusProtocol), ending at its
            // ProtocolName.
            foreach (var busCategory in enumerableList.Distinct())
            {
                string wellKnownProtocolName = GetProtocolName(busCategory);
                appendProtocols += ProtocolFormation.FormatWith(wellKnownProtocolName);
            }

            if (string.IsNullOrEmpty(appendProtocols))
            {
                return appendProtocols;
            }

            // Drops the final comma added after the last name.
            return appendProtocols.Substring(0, appendProtocols.Length - 1);
        }

        /// <summary>
        /// 从已知信息中获取协议名
        /// </summary>
        /// <param name="protocolId">
        /// 协议 ID
        /// </param>
        /// <returns>
        /// 协议名称
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        private string GetWellKnownNameForProtocolId(string protocolId)
        {
            // A null ID yields null, which callers treat as no match, the same as an empty string.
            if (protocolId == null)
            {
                return null;
            }

            // Matching ignores case through invariant upper-casing, which is why the table keys
            // are written in upper case.
            switch (protocolId.ToUpper(CultureInfo.InvariantCulture))
            {
                case "0000AA10-77F6-480A-84B7-4E4D9A880702":
                    return "TCP Service";
                case "002B6E08-4C08-443E-8A8F-769D3EB12066":
                    return "S-BUS Service";
                case "036D1497-387B-11D4-86E1-00E0987270B9":
                    return "Profibus DP/V0";
                case "036D1498-387B-11D4-86E1-00E0987270B9":
                    return "HART";
                case "036D1499-387B-11D4-86E1-00E0987270B9":
                    return "Profibus DP/V1";
                case "036D1500-387B-11D4-86E1-00E0987270B9":
                    return "Modbus Serial";
                case "036D1691-387B-11D4-86E1-00E0987270B9":
                    return "FF H1";
                case "036D1692-387B-11D4-86E1-00E0987270B9":
                    return "FF HSE";
                case "036D1693-387B-11D4-86E1-00E0987270B9":
                    return "FF Standard Block";
                case "03E96860-A071-11D5-8D66-00C04F56B929":
                    return "S900 internal bus";
                case "06556D03-448B-4E1C-AD96-1805E3D8CCC6":
                    return "Jumpflex";
                case "089BB2BC-B75A-11DB-8314-0800200C9A66":
                    return "CIP (CompoNet)";
                case "0BC475F1-2CED-443E-9832-AA617D6ABEEA":
                    return "metsoDNA Gateway Protocol";
                case "19B91472-EDB9-4E8C-BB61-516EEC79C1C0":
                    return "CIP (DeviceNet)";
                case "1D8F925C-3E7E-4965-B924-935E4723C23E":
                    return "BL Service Ethernet";
                case "2C4CD8B8-D509-4ECB-94A7-019F12569C8B":
                    return "IO-Link";
                case "3B0709A4-037D-4D97-AA7F-29145B95CEC2":
                    return "IS1Bus";
                case "41188A3E-FFBD-4400-BCDA-5DC075C16A97":
                    return "Wireless Communication";
                case "41AC4930-B617-11D4-9393-004033A0F806":
                    return "VVO Protocol";
                case "46D48ACC-B446-4C5C-9CCC-7D5FCEB3C11C":
                    return "XN Service";
                case "4DC39ED6-C0A3-41D3-9DCD-CEBEF869F53D":
                    return "Profibus DP/V2";
                // This ID and the earlier Modbus Serial entry resolve to the same text; names in a
                // list are not de-duplicated, so both can appear.
                case "59629A40-285F-11DB-A98B-0800200C9A66":
                    return "Modbus Serial";
                case "59629A41-285F-11DB-A98B-0800200C9A66":
                    return "Modbus TCP";
                case "5ACF9421-8950-4D76-845D-0DBA019A4944":
                    return "CANopen";
                case "5E1A79B2-28DF-4E74-899A-A702283424D6":
                    return "EPS";
                case "64DB607B-965C-420B-BB19-93FAE10279D5":
                    return "SERCOS III";
                case "654060E6-89FD-448F-94DA-64AB87E83777":
                    return "S-BUS";
                case "655D3F69-B757-4236-8E80-B0F78023B1DD":
                    return "INTERBUS PCP";
                case "6CD80F51-019D-4E60-AEAC-B10144943B4B":
                    return "CIP (EtherNet/IP)";
                case "6E5319E6-AC07-4B80-8C55-4A336F765FD7":
                    return "BL Service";
                case "72727294-7A91-479C-9D24-3EF833B433C9":
                    return "HMMS (HMM16/HMS16)";
                case "780272A7-033C-4184-A0C4-1A1B7129ED2D":
                    return "CIP (CompoNet)";
                case "79079A7E-FF25-4709-ADB9-8AF16A4FFF82":
                    return "INTERBUS";
                case "7B748F89-0031-4DF6-AC12-75FE534AB53D":
                    return "IO-Link (Draft)";
                case "7DF0B480-D17B-4C35-BFD4-0E6E1832D12A":
                    return "ISS";
                case "8163CAB9-488D-4E11-B8FE-BF00236251AF":
                    return "1797";
                case "8818C01B-CE81-43D4-8C1E-FBB6181CD563":
                    return "BL20 ModulBus";
                case "90F15C58-7EFA-4565-B572-246C19BBBB85":
                    return "ModuleBus";
                case "9AF09744-3B1F-4791-82AF-EC253B10C68E":
                    return "ASI";
                case "A000F979-A677-4129-83C9-32BD2DDD4B2F":
                    return "FDS Port";
                case "A47EF450-7F86-4A76-847B-6CE33142711A":
                    return "XN Modulbus";
                case "A830EDDA-4258-481B-A7C0-1871E7601CC5":
                    return "BL67 ModulBus";
                case "A8587013-712F-11D5-B115-005004692273":
                    return "Protocol Backplane";
                case "AC2ACA47-61D5-49F4-BD91-5A7CCB806E20":
                    return "HS Ethernet/IP (CIP)";
                case "AE7A38B5-9284-4854-8033-A3F3A2344ED1":
                    return "X2XLink";
                case "B777E80C-498B-499F-883A-4A53CA2F0E75":
                    return "HMMS (Elcon)";
                case "B92B2F70-8B06-48F9-AF38-4B48FE860CDA":
                    return "BL DeviceNet";
                case "BA7B5AC1-4570-452A-829B-D12E15A793BA":
                    return "excom Communication";
                case "C290CE23-62EA-478C-97F2-97EFEC602E05":
                    return "CIP (ControlNet)";
                case "D66FAAD6-6C7F-4811-B841-450A576BB9CE":
                    return "DEO Fieldbus";
                case "DE21C82C-84C6-4906-8402-7D1A88A6AFAB":
                    return "LB internal";
                case "DFC98364-DAB8-493B-BB92-23B3F92FEBCD":
                    return "ProfiNet IO";
                case "E0C4EF38-1CB7-4E15-8B6F-F4CD5E290F2D":
                    return "FOXCOM";
                case "E9FB279E-F273-42D0-8242-84867E422213":
                    return "AS-i";
                case "E7584C3F-B457-404D-AC58-CFEB3D3245BB":
                    return "P2P";
                case "F3D5F96F-BB67-4210-9A8A-0D98B4C426DA":
                    return "EtherCAT";

                // Unknown IDs return an empty string, so GetProtocolName falls back to the entry's
                // own name.
                default:
                    return string.Empty;
            }
        }
    }
}
