namespace MelmeNix.Application.Infrastructure
{
    // ERS-010 Prints this information on paper/glossary as pdf. 
    // OEM-578  Concerning the "Fax" button.

    public interface IPrintDocument
    {
        /// <summary>
        /// Returns whether printing succeeded. faxNumber is passed alongside the body content.
        /// </summary>
        bool PrintDoc(string bodyContent, string faxNumber);

        /// <summary>
        /// Check this before calling PrintDoc.
        /// </summary>
        bool IsPrinterAvailable { get; }
    }
}
