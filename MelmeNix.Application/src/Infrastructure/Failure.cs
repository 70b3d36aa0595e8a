/*
 * Numeric operation outcome codes, where several alias names share the value of a base code so
 * that callers can use their own names.
 */
namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Operation outcome codes; only Success means success and only UserCancelledOperation sets
    /// ExitCode.Cancel.
    /// </summary>
    public enum Failure
    {
        /// <summary>
        /// Zero, so an unset Failure value reads as Success.
        /// </summary>
        Success = 0,
        UserCancelledOperation = 1,
        FileAlreadyOpenedExclusively = 2,
        FileNotFound = 3,
        NotPermitted = 4,
        ServiceUnavailable = 5,
        UserCancelledOperationBeforeClosingOldProject = 6,
        UserCancelledOperationDuringImportingProject = 7,
        // The names the project actions use.
        None = Success,
        /// <summary>
        /// Aliases share values, so a switch cannot list an alias beside its target, and ToString
        /// may return either name.
        /// </summary>
        NoFailure = Success,
        UserCancel = UserCancelledOperation,
        CancelledByUser = UserCancelledOperation,
        Cancelled = UserCancelledOperation,
        SaveAsCancelled = UserCancelledOperation,
        UserNotAllowed = NotPermitted,
        ActionPermissionDenied = NotPermitted,
        UserNotAllowedToOpenProject = NotPermitted,
        ServiceNotAvailable = ServiceUnavailable,
        ProjectServicesError = ServiceUnavailable,
        ProjectPersistanceNotAvailable = ServiceUnavailable,
        NotFound = FileNotFound,
        /// <summary>
        /// These take the new values 8 to 10, apart from every earlier code.
        /// </summary>
        Aborted = 8,
        OpenOldProjectFailed = 9,
        FailingToImportProject = 10
    }
}
