using System.ComponentModel.Composition;
using System.Drawing.Printing;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MelmeNix.Application.Infrastructure.Utility
{
    /// <summary>
    /// Prints a text on the printer the user picks: the fax number it is to be sent to first, then
    /// the body.
    /// </summary>
    [Export(typeof(IPrintDocument))]
    public class PrintDocument : IPrintDocument
    {
        private const string DocumentDescription = "Registration";

        /// <summary>
        /// Whether a printer is installed on this machine.
        /// </summary>
        public bool IsPrinterAvailable
        {
            get { return PrinterSettings.InstalledPrinters.Count > 0; }
        }

        /// <summary>
        /// Shows the print dialog and prints; false when the user cancels it.
        /// </summary>
        public bool PrintDoc(string bodyContent, string faxNumber)
        {
            var printDialog = new PrintDialog();
            if (printDialog.ShowDialog() != true)
            {
                return false;
            }

            var document = new FlowDocument();
            if (!string.IsNullOrEmpty(faxNumber))
            {
                document.Blocks.Add(new Paragraph(new Run(faxNumber)));
            }

            document.Blocks.Add(new Paragraph(new Run(bodyContent)));
            printDialog.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, DocumentDescription);
            return true;
        }
    }
}
