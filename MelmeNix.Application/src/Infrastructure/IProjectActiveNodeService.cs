/*
 * Opens DTMs for list items, raises events for openings, active node changes and context menu
 * rebuilds, and reports whether the activated DTM is open.
 */
using System;
using MelmeNix.Application.Model;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Application.Infrastructure
{
    public interface IProjectActiveNodeService
    {
        IMarshal Marshal { get; set; }

        event EventHandler<DtmOpenedEventArgs> DtmOpened;

        // Action when the FdtProject.ActiveNode is changed.
        event EventHandler ActiveNodeChanged;

        // Action when the FdtProject is generated.
        event EventHandler<DtmOpenedEventArgs> ContextMenuBuildRequired;

        /// <summary>
        /// The flag defaults to false, and C# compiles that default into each call site.
        /// </summary>
        IDTMProxy OpenDtm(IDTMListItem dtmListItem, bool withOpenedSuccessEvent = false);

        bool IsActivatedDtmOpened();
    }
}
