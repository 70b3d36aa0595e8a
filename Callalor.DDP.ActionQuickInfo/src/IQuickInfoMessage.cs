 /*
  * Read-only contract for an action's tooltip, description and display type.
  */
 using System;

namespace Callalor.DDP.ActionQuickInfo
{
    public interface IQuickInfoMessage
    {
        string ToolTip { get;}
        string Description { get;}
        ActionDisplayType Type { get; }

    }
}
