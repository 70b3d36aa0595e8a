/*
 * The mirror of CommChannelProxy: it implements the same ICommunicationChannelProxy interface, but
 * reads the FDT 3 channel of its container on every get and passes its Communication or
 * Subscription through DataMapper.Adapt. Only the container is stored, so each call sees the
 * channel the container holds at that moment.
 */
using Fdt.Communication;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Utilities;

namespace MelmeNix.DtmInterop.FdtAdapter
{
    /// <summary>
    /// Presents the communication channel of an FDT 3 channel container to an FDT 2 DTM.
    /// </summary>
    public sealed class CommunicationChannelAdapter : ServiceBase, Fdt.Frame.ICommunicationChannelProxy
    {
        private readonly ICommChannelContainerFdt3 commChannelContainer;

        public CommunicationChannelAdapter(IBaseAspects baseAspects, ICommChannelContainerFdt3 commChannelContainer)
            : base(baseAspects)
        {
            this.commChannelContainer = commChannelContainer;
        }

        public ICommunication Communication
        {
            get { return DataMapper.Adapt<ICommunication>(this.commChannelContainer.Fdt3CommunicationChannel.Communication); }
        }

        public ISubscription Subscription
        {
            get { return DataMapper.Adapt<ISubscription>(this.commChannelContainer.Fdt3CommunicationChannel.Subscription); }
        }
    }
}
