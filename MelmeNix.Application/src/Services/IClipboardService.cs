/*
 * Holds one DtmNode as clipboard data and sets plain text separately.
 */
using Fdt.Frame.ImportExport;
using Fdt.IO.Packaging;

namespace MelmeNix.Application.Services
{
    public interface IClipboardService
    {
        DtmNode Data
        { 
            get;
            set;
        }

        void SetText(string text);

    }
}
