/*
 * Event arguments telling whether the PDF report should cover the whole project.
 */
using System;

namespace MelmeNix.Application.Infrastructure
{
    public class PdfReportArgs : EventArgs
    {
        public bool ExportProject { get; set; }
    }
}
