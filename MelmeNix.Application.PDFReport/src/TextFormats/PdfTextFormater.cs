namespace MelmeNix.Application.PDFReport.TextFormats
{
    using System;
    using System.Collections.Generic;
    using PdfSharp.Drawing;

    /// <summary>
    /// Lays a text out in the width of a rectangle the way a text formatter wraps it (at spaces,
    /// after hyphens and at line breaks; a word wider than the line stands alone on its line) and
    /// measures the result.
    /// </summary>
    internal class PdfTextFormater
    {
        private readonly XGraphics _graphics;
        private readonly string _text;
        private readonly XFont _font;
        private readonly XRect _layoutRectangle;

        public PdfTextFormater(XGraphics graphics, string text, XFont font, XRect layoutRectangle)
        {
            _graphics = graphics;
            _text = text ?? string.Empty;
            _font = font;
            _layoutRectangle = layoutRectangle;
        }

        /// <summary>
        /// The width of the widest line and the height of all lines.
        /// </summary>
        public XSize MeasureText()
        {
            double lineHeight = _graphics.MeasureString("X", _font).Height;
            double widest = 0;
            double lineWidth = 0;
            int lines = 1;

            foreach (var block in SplitIntoBlocks())
            {
                if (block.Key == BlockType.LineBreak)
                {
                    widest = Math.Max(widest, lineWidth);
                    lineWidth = 0;
                    lines++;
                    continue;
                }

                double blockWidth = _graphics.MeasureString(block.Value, _font).Width;
                if (block.Key != BlockType.Space && lineWidth > 0 && lineWidth + blockWidth > _layoutRectangle.Width)
                {
                    widest = Math.Max(widest, lineWidth);
                    lineWidth = 0;
                    lines++;
                }

                // A space that would start a line takes no room there.
                if (block.Key != BlockType.Space || lineWidth > 0)
                {
                    lineWidth += blockWidth;
                }
            }

            widest = Math.Max(widest, lineWidth);
            return new XSize(widest, lines * lineHeight);
        }

        private IEnumerable<KeyValuePair<BlockType, string>> SplitIntoBlocks()
        {
            int start = 0;
            for (int index = 0; index < _text.Length; index++)
            {
                char character = _text[index];
                if (character == '\r')
                {
                    continue;
                }

                BlockType? type = character == '\n' ? BlockType.LineBreak : character == ' ' ? BlockType.Space : character == '-' ? BlockType.Hyphen : (BlockType?)null;
                if (type == null)
                {
                    continue;
                }

                int end = type == BlockType.Hyphen ? index + 1 : index;
                if (end > start)
                {
                    yield return new KeyValuePair<BlockType, string>(BlockType.Text, _text.Substring(start, end - start).TrimEnd('\r'));
                }

                if (type != BlockType.Hyphen)
                {
                    yield return new KeyValuePair<BlockType, string>(type.Value, type == BlockType.Space ? " " : string.Empty);
                }

                start = index + 1;
            }

            if (start < _text.Length)
            {
                yield return new KeyValuePair<BlockType, string>(BlockType.Text, _text.Substring(start));
            }
        }
    }
}
