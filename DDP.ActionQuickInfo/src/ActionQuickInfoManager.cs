#region Using Directivies
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Callalor.DDP.ApplicationBaseClasses;

using Callalor.DDP.DesktopServices;
using Callalor.DDP.ActionQuickInfo;
using Callalor.DDP.FoundationObjects.Services;
#endregion

namespace Callalor.DDP.ActionQuickInfo
{
    #region ActionQuickInfoManager
    /// <summary>
    /// available quickinfo on this clients application instance.
    /// </summary>
    internal class ActionQuickInfoManager : IActionQuickInfoManager, IActionQuickInfoService
    {
        /// <summary>
        /// Holds every subscriber as one multicast delegate, changed only through the synchronized
        /// add and remove accessors below.
        /// </summary>
        private ActionQuickInfoHandler m_ActionQuickInfoHandler;

        #region IActionQuickInfoService
        /// <summary>
        /// Calls all subscribers of the OnActionQuickInfoEvent.
        /// </summary>
        /// <param name="quickInfo">the quickinofmation to send to the subscribers.</param>
        public void FireActionQuickInfoEvent(IQuickInfoMessage quickInfo)

        {
            // if null is transferred send an empty quickinfo
            if (quickInfo == null)
            {
                // Subscribers never receive null; a missing hint arrives as an empty message.
                quickInfo = new QuickInfoMessage();
            }

            // With no subscribers the field is null, so invoking it without this check would
            // throw.
            if (m_ActionQuickInfoHandler != null)
            {
                // Invokes each subscriber in turn on the calling thread; an exception from one
                // stops the rest from being called.
                m_ActionQuickInfoHandler(quickInfo);
            }
        }

        /// <summary>
        /// available quickinfo on this clients application instance.
        /// </summary>
        public event ActionQuickInfoHandler OnActionQuickInfo
        {
            // Synchronized locks on this instance, so concurrent subscribes cannot lose a handler
            // when the delegate is recombined.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ActionQuickInfoHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ActionQuickInfoHandler -= value;
            }
        }
        #endregion
    }
    #endregion
}
