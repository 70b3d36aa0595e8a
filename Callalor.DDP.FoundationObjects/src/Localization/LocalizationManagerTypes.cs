namespace Callalor.DDP.FoundationObjects.Localization
{
    /// <summary>
    /// Kinds of localization source, named after the LocalizationManager class each one creates;
    /// Default is the default value of the enum.
    /// </summary>
    public enum LocalizationManagerTypes
    {
        Default,
        AssemblyResource,
        BelsaroResourceFile,
        ImageListResource
    }
}
