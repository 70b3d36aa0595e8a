/*
 * Pages of the option dialog, with General as value 0.
 */
namespace MelmeNix.Application.Model
{
    public enum OptionDialogPageType
    {
        General,
        UserAccountAndPassword,
        Fdt2Options,
        PdfReport,
        Logging,
        AuditTrial
    }
}
