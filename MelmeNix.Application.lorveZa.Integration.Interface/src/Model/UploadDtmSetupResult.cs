namespace MelmeNix.Application.lorveZa.Integration.Interface.Model
{
    /// <summary>
    /// The outcome of uploading one DTM setup to the store.
    /// </summary>
    public enum UploadDtmSetupResult
    {
        Succeeded,
        Failed,
        Cancelled
    }
}
