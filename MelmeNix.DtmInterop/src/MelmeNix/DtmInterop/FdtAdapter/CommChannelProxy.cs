/*
 * Each property reads the FDT 2 channel from the container again on every get and passes its
 * Communication or Subscription to DataMapper.Adapt, which returns it as the FDT 3 interface named
 * by the type argument. The proxy stores only the container, so it follows whatever channel the
 * container holds at the time of the call.
 */
using Fdt.Communication;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Utilities;

namespace MelmeNix.DtmInterop.FdtAdapter
{
    /// <summary>
    /// Presents the communication channel of an FDT 2 channel container to an FDT 3 DTM.
    /// </summary>
    public sealed class CommChannelProxy : ServiceBase, Fdt.Frame.ICommunicationChannelProxy
    {
        private readonly ICommChannelContainerFdt2 commChannelContainer;

        public CommChannelProxy(IBaseAspects baseAspects, ICommChannelContainerFdt2 commChannelContainer)
            : base(baseAspects)
        {
            this.commChannelContainer = commChannelContainer;
        }

        public ICommunication Communication
        {
            get { return DataMapper.Adapt<ICommunication>(this.commChannelContainer.Fdt2CommunicationChannel.Communication); }
        }

        public ISubscription Subscription
        {
            get { return DataMapper.Adapt<ISubscription>(this.commChannelContainer.Fdt2CommunicationChannel.Subscription); }
        }
    }
}
