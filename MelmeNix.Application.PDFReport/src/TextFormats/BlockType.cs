/*
 * Enumerates four block kinds: text, space, hyphen and line break.
 */
namespace MelmeNix.Application.PDFReport.TextFormats
{
    internal enum BlockType
    {
        Text,
        Space,
        Hyphen,
        LineBreak,
    }
}
