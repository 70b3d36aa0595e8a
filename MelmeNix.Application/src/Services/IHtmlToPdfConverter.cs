/*
 * Converts HTML to PDF singly, or for a dictionary of HTML and PDF file names, raising Progress
 * and a finish event with a bool.
 */
using System;
using System.Collections.Generic;

namespace MelmeNix.Application.Services
{
    public interface IHtmlToPdfConverter
    {
        string GeneratePdfFromHtml(string htmlFilesInfo);

        void AsyncGeneratePdfFromHtmlFiles(Dictionary<string, string> htmlAndPdfFileNames);

        event Action<bool> GeneratePdfFilesFinished;

        event Action<double> Progress;

        void Cancel();
    }
}
