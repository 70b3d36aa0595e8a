namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Operation outcome codes; only Success means success and only UserCancelledOperation sets
    /// ExitCode.Cancel.
    /// </summary>
    public enum Failure
    {
        Success = 0,
        UserCancelledOperation = 1,
        FileAlreadyOpenedExclusively = 2,
        FileNotFound = 3,
        NotPermitted = 4,
        ServiceUnavailable = 5,
        UserCancelledOperationBeforeClosingOldProject = 6,
        UserCancelledOperationDuringImportingProject = 7
    }
}
