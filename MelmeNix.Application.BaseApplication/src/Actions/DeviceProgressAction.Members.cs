using System;
using CommonServiceLocator;
using Fdt.Frame.ImportExport;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.Actions
{
    public abstract partial class DeviceProgressAction
    {
        /// <summary>
        /// The topology data an import action loaded in PrepareExecute and imports in Execute.
        /// </summary>
        protected TopologyImportExport _content;

        /// <summary>
        /// Gets the arguments the action's handler was last called with, read in PrepareExecute
        /// (an <c>ImportFromXmlEventArgs</c> when the import runs from the command line).
        /// </summary>
        protected EventArgs ImportFromXmlEventArgs { get; private set; }

        public override void CommandHandler(object sender, EventArgs eventArgs)
        {
            ImportFromXmlEventArgs = eventArgs;
            base.CommandHandler(sender, eventArgs);
        }

        /// <summary>
        /// Runs the action on the user interface thread and waits for it.
        /// </summary>
        protected void Invoke(Action action)
        {
            ServiceLocator.Current.GetInstance<IMarshal>().ToUiThread(action);
        }

        /// <summary>
        /// Updates the action's state whenever another project node becomes active.
        /// </summary>
        protected virtual void RegisterEvents()
        {
            ProjectService.Events.ActiveNodeChanged += OnUpdateState;
        }

        protected virtual void UnregisterEvents()
        {
            ProjectService.Events.ActiveNodeChanged -= OnUpdateState;
        }
    }
}
