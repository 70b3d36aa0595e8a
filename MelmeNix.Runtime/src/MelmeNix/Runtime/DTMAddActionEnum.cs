namespace MelmeNix.Runtime
{
    /// <summary>
    /// How a DTM of the project comes into the topology.
    /// </summary>
    public enum DTMAddActionEnum
    {
        /// <summary>
        /// Added from the catalogue.
        /// </summary>
        Add,

        /// <summary>
        /// Pasted from the clipboard.
        /// </summary>
        Paste
    }
}
