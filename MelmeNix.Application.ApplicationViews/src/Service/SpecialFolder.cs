namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// Specifies the common or other special verisions of folders.
    /// <para>http://msdn.microsoft.com/en-us/library/system.environment.specialfolder.aspx</para>
    /// </summary>
    public enum SpecialFolder
    {
        /// <summary>
        /// Enum SpecialFolder.
        /// </summary>
        None = 0,
        /// <summary>
        /// Enum SpecialFolder.
        /// </summary>
        CommonProgramFiles = System.Environment.SpecialFolder.CommonProgramFiles,
        /// <summary>
        /// Enum SpecialFolder.
        /// </summary>
        CommonProgramFilesX86 = System.Environment.SpecialFolder.CommonProgramFilesX86,
    }
}
