/*
 * Holds the single action that generates a PDF report.
 */
namespace MelmeNix.Application.Services
{
    public interface IPdfReportActions
    {
        IAction GeneratePdfReport { get; }
    }
}
