using System;
using System.ComponentModel.Composition;

namespace MelmeNix.Application.HTMLExport.Actions
{
    /// <summary>
    /// HTML export action for everything in the project.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class HtmlExportEverythingAction : HtmlExportAction
    {
        /// <summary />
        public override void Execute(EventArgs eventArgs)
        {
            if (ProjectService == null)
            {
                return;
            }

            // A null node and null function id ask for the whole project; false selects HTML
            // output, where the single-node action passes true.
            HtmlExportService.Export(null, null, SaveLocation, false);
        }
    }
}
