/*
 * Declares seven status bar handler signatures, each with an object sender and plain EventArgs.
 */
using System;

namespace Callalor.DDP.DesktopObjects.Statusbar
{
	public interface IStatusbarEvents
	{
		void HeightChanged(object sender, EventArgs args);
		/// <summary>
		/// Statusbar panels declare their own BorderColorChanged and BorderStyleChanged in
		/// IStatusbarPanelDescriptionEvents.
		/// </summary>
		void BorderColorChanged(object sender, EventArgs args);
		void BorderStyleChanged(object sender, EventArgs args);
		void HorizontalPaddingChanged(object sender, EventArgs args);
		void VerticalPaddingchanged(object sender, EventArgs args);
		void VisibleChanged(object sender, EventArgs args);

		void FreezeChanged(object sender, EventArgs args);
	}
}
