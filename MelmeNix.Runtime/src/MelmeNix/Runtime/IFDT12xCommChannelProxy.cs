namespace MelmeNix.Runtime
{
    /// <summary>
    /// A channel of an FDT 1.2 communication DTM, giving the DTM's own channel object.
    /// </summary>
    public interface IFDT12xCommChannelProxy : ICommChannelProxy
    {
        object FDTChannel { get; }
    }
}
