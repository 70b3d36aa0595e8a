/*
 * Aliases share values, so Success equals Succeed, and both Failed and FailToOpen equal Failure.
 */
namespace MelmeNix.Application.Infrastructure
{
    public enum DtmDelayOpenResult
    {
        NotOpened,
        Succeed,
        Failure,
        // The names the views use.
        Success = Succeed,
        Failed = Failure,
        FailToOpen = Failure,
        Finished = 3
    }
}
