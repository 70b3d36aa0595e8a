namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Outcome of a delayed driver open; NotOpened is separate from Failure.
    /// </summary>
    public enum DtmDelayOpenResult
    {
        NotOpened,
        Succeed,
        Failure
    }
}
