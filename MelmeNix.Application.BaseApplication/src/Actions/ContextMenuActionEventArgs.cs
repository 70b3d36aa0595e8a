/*
 * Event arguments carrying a pair of integer coordinates, X and Y, which stay settable after
 * construction.
 */
using System;

namespace MelmeNix.Application.Actions
{
    public class ContextMenuActionEventArgs : EventArgs
    {
        #region Constructors

        public ContextMenuActionEventArgs(int x, int y)
        {
            X = x;
            Y = y;
        }

        #endregion

        #region public properties

        public int X { get; set; }
        public int Y { get; set; }        

        #endregion

    }
}
