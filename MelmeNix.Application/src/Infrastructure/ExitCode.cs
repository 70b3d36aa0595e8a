namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Result of an operation; a new instance means success until Failure is set.
    /// </summary>
    public class ExitCode
    {
        public ExitCode()
        {
            Failure = Failure.Success;
        }

        /// <summary>
        /// Gets a value indicating whether operation successful.
        /// </summary>
        public bool Success
        {
            get { return Failure == Failure.Success; }
        }

        /// <summary>
        /// Gets a value indicating whether the operation was canceled by the user. This is included as a possible <see cref="Failure"/> value.
        /// </summary>
        public bool Cancel
        {
            // True only for UserCancelledOperation; the other cancel codes in Failure do not
            // count.
            get { return Failure == Failure.UserCancelledOperation; }
        }

        /// <summary>
        /// The failure or success code.
        /// </summary>
        public Failure Failure { get; set; }
    }
}
