/*
 * Exposes the PDF report action through IPdfReportActions: each read of GeneratePdfReport resolves
 * the shared PdfReportAction and refreshes its state before returning it.
 */
using System.ComponentModel.Composition;
using CommonServiceLocator;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.PDFReport.Actions
{
    [Export(typeof(IPdfReportActions))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PdfReportActions : IPdfReportActions
    {
        public IAction GeneratePdfReport
        {
            get
            {
                var action = ServiceLocator.Current.GetInstance<PdfReportAction>();
                action.UpdateState();
                return action;
            }
        }
    }
}
