namespace MelmeNix.Application.Scanning.Presentations.TreeNodeInfo
{
    /// <summary>
    /// A protocol specific identification value a scanned device reported.
    /// </summary>
    public class DeviceSpecificIdent
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
