namespace MelmeNix.Runtime.Utilities
{
    /// <summary>
    /// The runtime's settings by key.
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// The setting's value, or defaultValue when it is not set or not of type T.
        /// </summary>
        T GetSetting<T> (string key, T defaultValue);
    }
}
