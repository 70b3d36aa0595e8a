namespace MelmeNix.Application.Model
{
    /// <summary>
    /// What an HTML export hands on to the PDF report: the file hierarchy as XML text and the path
    /// of the main page.
    /// </summary>
    public class HtmlInfoForReport
    {
        public string FileHierarchy { get; set; }

        public string MainPagePath { get; set; }
    }
}
