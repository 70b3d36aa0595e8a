using Fdt.Frame.ImportExport;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// The state of <see cref="ImportExportManager"/>: its services, the progress counters and cancel
    /// flags of the running export or import, and the wait event that the export and import block on.
    /// </summary>
    partial class ImportExportManager
    {
        private readonly ImportExportManagerEvents _events;
        private readonly ILoggingService _loggingService;
        private readonly IProjectService _projectService;
        private readonly IMarshal _marshal;
        private readonly ILocalizeService _localizeService;

        private DynamicWaitEvent _manualWaitEvent;
        private TopologyImportExport _exportedData;
        private bool _exportCanceled;
        private bool _importCanceled;
        private bool _importing;
        private int _numberOfNodesToExport;
        private int _exportNodeCount;
        private int _numberOfNodesToImport;
        private int _importNodeCount;
        private int _importProgress;
    }
}
