namespace Callalor.DDP.EngineeringDesktop
{
    using System.Collections.Generic;

    using DDP.FoundationObjects;
    using DDP.DesktopObjects;
    using DDP.DesktopServices.DesktopLayoutManager;
    using DDP.DesktopFoundationLayer;
    using DDP.DesktopServices.ToolWindowManager;
    using DDP.DesktopServices.DocumentWindowManager;
    using DDP.EngineeringDesktop.DesktopLayoutManagerImplementation;


    /// <summary>
    /// A DocumentWindowLayout and a ToolWindowLayout contains the information for a saved layout.
    /// </summary>
    internal class WindowLayout
    {
        /// <summary>
        /// All windowslayout infos.
        /// </summary>
        internal Dictionary<string, ENGLayoutInfo> Infos
        {
            // The dictionary is owned by the layout and handed out directly. Callers edit it in
            // place.
            get { return this._infos; }
        }
        private readonly Dictionary<string, ENGLayoutInfo> _infos = new Dictionary<string, ENGLayoutInfo>();

    }

    /// <summary>
    /// A document window layout info has only a property MdiState.
    /// </summary>
    internal class DocumentWindowLayout : WindowLayout
    {
        /// <summary>
        /// General document window layout data
        /// </summary>
        internal GeneralDocumentWindowLayoutData GeneralData
        {
            get { return this._generalData; }
        }
        private readonly GeneralDocumentWindowLayoutData _generalData = new GeneralDocumentWindowLayoutData();

    }

    /// <summary>
    /// A tool window layout info has only a property WorkingArea.
    /// </summary>
    internal class ToolWindowLayout : WindowLayout
    {
        /// <summary>
        /// General tool window layout data
        /// </summary>
        internal GeneralToolWindowLayoutData GeneralData
        {
            get { return this._generalData; }
        }
        private readonly GeneralToolWindowLayoutData _generalData = new GeneralToolWindowLayoutData();
    }

    /// <summary>
    /// GeneralDocumentWindowLayoutData
    /// </summary>
    internal class GeneralDocumentWindowLayoutData
    {
        private bool _mdiState;

        public bool MdiState
        {
            get { return this._mdiState; }
            set { this._mdiState = value; }
        }
    }

    /// <summary>
    /// GeneralToolWindowLayoutData
    /// </summary>
    internal class GeneralToolWindowLayoutData
    {
        private System.Drawing.Rectangle _workingArea;

        public System.Drawing.Rectangle WorkingArea
        {
            get { return this._workingArea; }
            set { this._workingArea = value; }
        }
    }

}
