namespace MelmeNix.Runtime
{
    /// <summary>
    /// The bus address an FDT 1.2 parent DTM shall give one of its child DTMs.
    /// </summary>
    public class ChildBusAddress
    {
        public enum ShowUserInterfaceEnum
        {
            NoUserInterface,
            UseUserInterface
        }

        public ChildBusAddress (string busAddress, string childDtmId)
        {
            this.BusAddress = busAddress;
            this.ChildDtmId = childDtmId;
        }

        public string BusAddress { get; private set; }

        public string ChildDtmId { get; private set; }
    }
}
