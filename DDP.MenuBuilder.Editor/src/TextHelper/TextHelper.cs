/*
 * Measures and draws single-line text with the Win32 DrawText function on a device context taken
 * from a Graphics. Both methods follow the same order: get the HDC, select a GDI font made from
 * the Font, call DrawText, select the original font back, delete the created font, and release the
 * HDC.
 */
using System;
using System.Drawing;
using Callalor.DDP.BaseUtils.NativeImplementation;

namespace Callalor.DDP.DDPMenuEditor.TextHelper {
	/// <summary>
	/// performs calculations on text and font objects
	/// </summary>
	public class TextHelper {
		/// <summary>
		/// Win32 DrawText format flags.
		/// </summary>
		private const int DT_SINGLELINE		= 0x00000020;
		private const int DT_CALCRECT		= 0x00000400;
		private const int DT_MODIFYSTRING	= 0x00010000;
		private const int DT_WORD_ELLIPSIS	= 0x00040000;

		// TextHelper is a utility class so no public constructor
		private TextHelper() {

		}
		
		public static Size GetTextSize(Graphics graphics, string text, Font font) {
			// DT_CALCRECT makes DrawText measure without drawing, growing the zero rectangle to
			// fit the text, so its width and height become the returned size.
			IntPtr dc					= graphics.GetHdc();
			IntPtr currFontHandle		= font.ToHfont();
			IntPtr origFontHandle		= 
				NativeAPI.SelectObject(dc, currFontHandle);
			NativeAPI.RECT rect;
			rect.left					= 0;
			rect.right					= 0;
			rect.top					= 0;
			rect.bottom					= 0;

			NativeAPI.DrawText(dc,text, text.Length, 
				ref rect, DT_CALCRECT | 
				DT_SINGLELINE );
			
			// The created font is deselected before it is deleted, and the HDC must be released
			// before the Graphics can be used again.
			NativeAPI.SelectObject(dc, origFontHandle);
			NativeAPI.DeleteObject(currFontHandle);

			graphics.ReleaseHdc(dc);

			return new Size(rect.right-rect.left, rect.bottom-rect.top);
		}

		public static void DrawText(Graphics graphics, string text, Font font,
			Rectangle rect)
		{
			IntPtr dc				= graphics.GetHdc();
			IntPtr currFontHandle	= font.ToHfont();
			IntPtr origFontHandle	= 
				NativeAPI.SelectObject(dc, currFontHandle);
			// Transparent mode paints only the glyphs and leaves the background untouched.
			NativeAPI.SetBkMode(dc, NativeAPI.BackgroundMode.TRANSPARENT);

			// convert rect to native rect
			NativeAPI.RECT nativerect;
			nativerect.left			= rect.Left;
			nativerect.top			= rect.Top;
			// Converts width and height to edges, e.g. Left 10 and Width 50 give right 60; text
			// wider than this is cut with an ellipsis.
			nativerect.right		= nativerect.left + rect.Width;
			nativerect.bottom		= nativerect.top + rect.Height;
			// draw the text using the native rect
			NativeAPI.DrawText(dc,text, text.Length, ref nativerect, 
				DT_SINGLELINE | DT_WORD_ELLIPSIS);
			
			NativeAPI.SelectObject(dc, origFontHandle);
			NativeAPI.DeleteObject(currFontHandle);

			graphics.ReleaseHdc(dc);
		}
	}
}
