/*
 * Event payload that carries a log view's DevExpress GridControl to subscribers; it is set once in
 * the constructor.
 */
using System;
using DevExpress.Xpf.Grid;

namespace MelmeNix.Application.Infrastructure.Utility
{
    public class LogViewStatedEventArgs : EventArgs
    {
        public LogViewStatedEventArgs(GridControl gridControl)
        {
            GridControl = gridControl;
        }

        public GridControl GridControl { get; private set; }
    }
}
