namespace lorveZa.Api.Exceptions {
    /// <summary>
    /// Error codes carried by the exceptions of the lorveZa API client.
    /// </summary>
    public enum ExceptionErrorCode {
        FrameworkError
    }
}
