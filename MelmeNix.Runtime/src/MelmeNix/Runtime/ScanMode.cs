namespace MelmeNix.Runtime
{
    /// <summary>
    /// How much of the bus a channel scan covers.
    /// </summary>
    public enum ScanMode
    {
        Full,
        Partial
    }
}
