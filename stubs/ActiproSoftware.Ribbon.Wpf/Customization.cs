// Stand-in for the Actipro WPF ribbon: the saved form of the quick access toolbar layout.
using System.Collections.Generic;

namespace ActiproSoftware.Windows.Controls.Ribbon.Customization
{
    /// <summary>
    /// The saved quick access toolbar: one path per toolbar item.
    /// </summary>
    public class RibbonControlPathList : List<RibbonControlPath>
    {
    }

    /// <summary>
    /// Where a toolbar item comes from, and the item itself.
    /// </summary>
    public class RibbonControlPath : List<RibbonControlPathItem>
    {
        public string SourceLocation { get; set; }
    }

    /// <summary>
    /// One control of a path, by id, label and XAML type name (for example "ribbon:Button").
    /// </summary>
    public class RibbonControlPathItem
    {
        public string Id { get; set; }

        public string Label { get; set; }

        public string Type { get; set; }
    }
}
