using System;

namespace Callalor.DDP.DesktopObjects.Statusbar
{
	/// <summary>
	/// Panel sizing modes, read from XML through ReadStatusbarAutosizeAttribute.
	/// </summary>
	public enum StatusbarPanelAutoSize
	{
		/// <summary>
		/// Causes the status bar panel to automatically resize to fit its contents. In this mode, the Width property of the StatusBarPanel will not work.
		/// </summary>
		Contents,
		/// <summary>
		/// No auto-sizing will be performed on the status bar panel, although the "normal" sizing rules will be applied to give this panel its physical size.
		/// </summary>
		None,
		/// <summary>
		/// Sizes the panel by a percentage.
		/// </summary>
		Percentage,
		/// <summary>
		/// Lets the panel take up remaining space.
		/// </summary>
		Spring
	}

	/// <summary>
	/// Text alignment of a panel, read through ReadAlignmentAttribute.
	/// </summary>
	public enum StatusbarPanelAlignment
	{
		/// <summary>
		/// Aligns text near the left front edge of the status bar panel.
		/// </summary>
		Left,
		/// <summary>
		/// Aligns text in the centre of the status bar panel.
		/// </summary>
		Centre,
		/// <summary>
		/// Aligns text near the right edge of the status bar panel.
		/// </summary>
		Right
	}

	/// <summary>
	/// Events raised by a status bar panel description.
	/// </summary>
	public interface IStatusbarPanelDescriptionEvents
	{
		/// <summary>
		/// Raised when the AutoSize mode changes.
		/// </summary>
		void AutosizeChanged(object sender, EventArgs args);

		/// <summary>
		/// Raised when the minimum width changes.
		/// </summary>
		void MinWidthChanged(object sender, EventArgs args);

		/// <summary>
		/// Raised when the width changes.
		/// </summary>
		void WidthChanged(object sender, EventArgs args);

		/// <summary>
		/// Raised when the background color changes.
		/// </summary>
		void BackColorChanged(object sender, EventArgs args);

		/// <summary>
		/// Raised when the foreground color changes.
		/// </summary>
		void ForeColorChanged(object sender, EventArgs args);

		/// <summary>
		/// Raised when the border style changes.
		/// </summary>
		void BorderStyleChanged(object sender, EventArgs args);

		/// <summary>
		/// Raised when the border color changes.
		/// </summary>
		void BorderColorChanged(object sender, EventArgs args);

		/// <summary>
		/// Raised when the maximum width changes.
		/// </summary>
		void MaxWidthChanged(object sender, EventArgs args);
	}
}
