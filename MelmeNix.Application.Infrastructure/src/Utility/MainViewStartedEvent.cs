/*
 * Defines a Prism event-aggregator event whose payload hands subscribers the main view's ribbon,
 * dock site, and tabbed MDI host and container. The payload properties are assigned only in the
 * constructor and have private setters, so subscribers can read them but cannot replace them.
 */
using System;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Ribbon;
using Microsoft.Practices.Prism.Events;

namespace MelmeNix.Application.Infrastructure.Utility
{
    public class MainViewStartedEvent : CompositePresentationEvent<MainViewStartedEventArgs>
    {  
    }

    public class MainViewStartedEventArgs : EventArgs
    {
        public Ribbon RibbonFrame { get; private set; }
        public DockSite MainDockSite { get; private set; }
        public TabbedMdiHost TabbedMdiHost { get; private set; }
        public TabbedMdiContainer TabbedMdiContainer { get; private set; }

        /// <summary>
        /// No argument is checked, so any of the four properties is null if the publisher passes
        /// null.
        /// </summary>
        public MainViewStartedEventArgs(Ribbon ribbonFrame, DockSite mainDockSite, TabbedMdiHost tabbedMdiHost, TabbedMdiContainer tabbedMdiContainer)
        {
            RibbonFrame = ribbonFrame;
            MainDockSite = mainDockSite;
            TabbedMdiHost = tabbedMdiHost;
            TabbedMdiContainer = tabbedMdiContainer;
        }
    }

}
