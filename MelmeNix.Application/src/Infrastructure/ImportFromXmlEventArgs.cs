using System;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Asks the import action to import a topology XML file without a file dialog, and tells the
    /// caller whether the import was canceled.
    /// </summary>
    public class ImportFromXmlEventArgs : EventArgs
    {
        public string ImportXmlFileName { get; set; }

        public bool IsCanceled { get; set; }
    }
}
