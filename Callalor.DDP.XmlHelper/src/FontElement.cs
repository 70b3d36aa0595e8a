/*
 * Names the XML attributes that hold a font's size, family and bold, italic, underline and
 * strikeout flags, which XmlReaderHelper.ReadFont reads.
 */
namespace Callalor.DDP.XmlHelper
{
	public struct FontElement
	{
		public const string FontStyleBold = "FontStyleBold";
		public const string FontStyleUnderline = "FontStyleUnderline";
		public const string FontStyleStrikeout = "FontStyleStrikeout";
		public const string FontStyleItalic = "FontStyleItalic";
		public const string FontFamily = "FontFamily";
		public const string FontSize = "Size";
	}
}
