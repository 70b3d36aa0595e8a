 using System;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.ActionQuickInfo
{
    ///<summary>
    /// Ableitung IServiceInfo Definition der ID und Implementation
    ///</summary>
    public class ActionQuickInfoService : IServiceInfo
    {
        /// <summary>
        /// Fixed identifier under which this service is registered and looked up; changing it
        /// breaks every lookup that uses the same string.
        /// </summary>
        public static readonly string GUID = "4A313960-75B0-48c1-B137-8C7954BEBCF1";
        public ActionQuickInfoService()
        {
        }
    }

    /// <summary>
    /// Receives each published message; handlers see the same instance.
    /// </summary>
    public delegate void ActionQuickInfoHandler(IQuickInfoMessage quickInfo);

    ///<summary>
    /// Definition wer im System die QuickInfo ausliefert
    ///</summary>
    public interface IActionQuickInfoManager
    {
        event ActionQuickInfoHandler OnActionQuickInfo;
    }


    /// <summary>
    /// Schnittstelle damit Actions QuickInfoMessages absetzten können
    /// </summary>
    public interface IActionQuickInfoService
    {

        /// <summary>
        /// Für eine bestimmt Aktion wird ein QuickInfo Object gesetzt
        /// </summary>
        /// <param name="quickInfo">QuickInfo Object</param>
        void FireActionQuickInfoEvent(IQuickInfoMessage quickInfo);
    }

    public class QuickInfoMessage : IQuickInfoMessage
    {
        private readonly string _tooltip;
        private readonly string _description;
        private readonly ActionDisplayType _type;

        /// <summary>
        /// Default message carries empty strings and Unknown, so readers never see null from this
        /// constructor.
        /// </summary>
        public QuickInfoMessage()
        {
            _tooltip = string.Empty;
            _description = string.Empty;
            _type = ActionDisplayType.Unknown;
        }

        /// <summary>
        /// Arguments are stored as given; null strings are kept and returned unchanged.
        /// </summary>
        public QuickInfoMessage(string tooltip, string description, ActionDisplayType type)
        {
            _tooltip = tooltip;
            _description = description;
            _type = type;
        }

        public string ToolTip
        {
            get { return _tooltip; }
        }

        public string Description
        {
            get { return _description; }
        }

        public ActionDisplayType Type
        {
            get { return _type; }
        }
    }

    /// <summary>
    /// Unknown is declared last, so it is not the default value of the enum; an unset field reads
    /// as Menu.
    /// </summary>
    public enum ActionDisplayType
    {
        Menu,
        ContextMenu,
        Toolbar,
        Unknown
    }

}
