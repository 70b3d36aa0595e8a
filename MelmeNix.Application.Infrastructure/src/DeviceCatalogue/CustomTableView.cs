using DevExpress.Xpf.Grid;

namespace MelmeNix.Application.Infrastructure.DeviceCatalogue
{
    /// <summary>
    /// The table view of the device catalogue grids (CustomGridControl) in the catalogue dialogs.
    /// </summary>
    public class CustomTableView : TableView
    {
    }
}
