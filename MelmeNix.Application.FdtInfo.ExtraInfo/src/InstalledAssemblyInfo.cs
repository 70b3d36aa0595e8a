namespace MelmeNix.Application.FdtInfo.ExtraInfo
{
    /// <summary>
    /// One row of the dialog's table: an installed FDT assembly.
    /// </summary>
    public class InstalledAssemblyInfo
    {
        public string Name { get; set; }

        public string Version { get; set; }

        public string Description { get; set; }
    }
}
