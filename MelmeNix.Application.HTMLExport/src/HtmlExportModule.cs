/*
 * Registers the HTML export component as a Prism module through MEF; its Initialize step does
 * nothing.
 */
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;

namespace MelmeNix.Application.HTMLExport
{
    [ModuleExport(typeof(HtmlExportModule))]
    public class HtmlExportModule : IModule
    {
        public void Initialize()
        {
        }

        public HtmlExportModule()
        {
        }
    }
}
