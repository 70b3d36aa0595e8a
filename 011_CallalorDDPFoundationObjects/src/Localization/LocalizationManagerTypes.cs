namespace Callalor.DDP.FoundationObjects.Localization
{
    /// <summary>
    /// Kinds of localization source; None is the default value of the enum.
    /// </summary>
    public enum LocalizationManagerTypes
    {
        None,
        ResourceAssembly,
        BelsaroResourceFile,
        ImageListResource
    }
}
