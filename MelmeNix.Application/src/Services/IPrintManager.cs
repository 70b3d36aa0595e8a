/*
 * Prints from a print descriptor, returning report info or a success flag for parameters, with
 * events and a Cancel method.
 */
using MelmeNix.Application.Model;

namespace MelmeNix.Application.Services
{
    public interface IPrintManager
    {
        PrintManagerEvents Events { get; }

        HtmlInfoForReport Print(IPrintDescriptor descriptor, bool isForPdfReport);

        bool PrintDtmParameters(IPrintDescriptor descriptor, bool isForPdfReport);

        void Cancel();
    }
}
