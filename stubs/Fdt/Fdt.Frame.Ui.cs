// Stand-in for the FDT standard's frame user interface types (namespace Fdt.Frame.Ui), written from the repo's callers.
namespace Fdt.Frame.Ui
{
    /// <summary>
    /// Asked whether a running operation shall be cancelled.
    /// </summary>
    public delegate bool CancelEventHandler();

    /// <summary>
    /// Progress display the frame shows for a DTM.
    /// </summary>
    public interface IProgressUi
    {
        void UpdateProgress(ProgressInfo progressInfo);
    }

    /// <summary>
    /// A dialog the frame opened for a DTM.
    /// </summary>
    public interface IEnvironmentDialog
    {
    }
}
