namespace MelmeNix.Application
{
    /// <summary>
    /// Interface ICutCopyPaste
    /// </summary>
    public interface ICutCopyPaste
    {

        /// <summary>
        /// Returns <c>true</c> if it supports copy, <c>false</c> otherwise.
        /// </summary>
        /// <value>Returns <c>true</c> if it supports copy, <c>false</c> otherwise.</value>
        bool SupportsCopy
        {
            // Callers are expected to check this before calling Copy.
            get;
        }

        /// <summary>
        /// Returns <c>true</c> if it supports cut, <c>false</c> otherwise.
        /// </summary>
        /// <value>Returns <c>true</c> if it supports cut, <c>false</c> otherwise.</value>
        bool SupportsCut
        {
            // Callers are expected to check this before calling Cut.
            get;
        }

        /// <summary>
        /// Returns <c>true</c> if it supports paste, <c>false</c> otherwise.
        /// </summary>
        /// <value>Returns <c>true</c> if it supports paste, <c>false</c> otherwise.</value>
        bool SupportsPaste
        {
            // Callers are expected to check this before calling Paste.
            get;
        }

        /// <summary>
        /// Cuts this instance.
        /// </summary>
        void Cut();

        /// <summary>
        /// Copies this instance.
        /// </summary>
        void Copy();

        /// <summary>
        /// Pastes this instance.
        /// </summary>
        void Paste();
    }
}
