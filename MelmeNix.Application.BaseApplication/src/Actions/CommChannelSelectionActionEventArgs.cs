/*
 * Carries the input and result of a channel selection: RequiredProtocols go in, CommChannel and
 * Cancelled come out.
 */
using MelmeNix.Runtime;
using System;
using System.Collections.Generic;

namespace MelmeNix.Application.Actions
{
    public class CommChannelSelectionActionEventArgs : EventArgs
    {
        #region Constructors

        public CommChannelSelectionActionEventArgs(IReadOnlyCollection<BusProtocol> requiredProtocols)
        {
            // The defaults are a null channel and not cancelled, but CommChannelSelectionAction
            // sets Cancelled to true as its first step.
            CommChannel = null;
            Cancelled = false;
            RequiredProtocols = requiredProtocols;
        }

        #endregion

        #region public properties

        public string CommChannel { get; set; }
        public bool Cancelled { get; set; }
        public IReadOnlyCollection<BusProtocol> RequiredProtocols { get; private set; }

        #endregion
    }
}
