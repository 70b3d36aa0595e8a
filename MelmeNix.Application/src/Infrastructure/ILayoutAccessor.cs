namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// One named piece of layout that can be stored, restored, reset and exchanged as a string.
    /// </summary>
    public interface ILayoutAccessor
    {
        //Name of current accessor
        string Name { get; }

        /// <summary>
        /// Restores the stored layout
        /// </summary>
        void RestoreLayout();

        /// <summary>
        /// Saves the current layout so RestoreLayout can return to it later.
        /// </summary>
        void StoreLayout();

        /// <summary>
        /// Returns this accessor to its default layout.
        /// </summary>
        void ResetLayout();

        /// <summary>
        /// The string returned here is the form SetLayout accepts.
        /// </summary>
        string GetLayout();

        void SetLayout(string newLayout);
    }
}
