/*
 * Public contract for a progress window of several indexed bars and their labels. It can be hosted
 * modally or modelessly in its own form and offers a cancel button whose click is reported through
 * Cancelled. ProgressBarController implements it with three slots, indices 0 to 2. Most per-bar
 * members take that index, and the obsolete numbered members map bar N to index N minus one.
 * Values and styling can be set before or after hosting, but the controller throws
 * ControlDestroyedException on most calls once it has been destroyed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Callalor.DDP.ProgressBar
{
	/// <summary>
	/// Explicit numeric values keep the meaning of stored or cast integers stable if members are
	/// reordered.
	/// </summary>
	public enum Alignment {Left = 0, Center = 1, Right = 2}

	/// <summary>
	/// Explicit numeric values, as for Alignment, so integer casts stay stable.
	/// </summary>
	public enum BarMode {None = 0, Numeric = 1, String = 2, Percentage = 3}

	
	public interface IProgressBar
	{	
		/// <summary>
		/// The controller reads the control's cancelled flag, which stays set until ReEnableCancel
		/// clears it.
		/// </summary>
		bool IsCancelled{get;}

		/// <summary>
		/// Advances the bar by its configured step, as done by the control.
		/// </summary>
		void PerformBarStep(int barIndex);

		/// <summary>
		/// Same as the longer overload with CenterParent and no explicit location.
		/// </summary>
		void HostControl(bool modal, bool onTop);

		/// <summary>
		/// Modal hosting blocks in ShowDialog until the form closes. Passing Point.Empty means no
		/// location is given, so the origin itself cannot be requested.
		/// </summary>
		void HostControl(bool modal, bool onTop, FormStartPosition startPosition, Point location);

		/// <summary>
		/// In the controller this returns null rather than throwing once the control has been
		/// destroyed.
		/// </summary>
		Control GetControl();

		/// <summary>
		/// Only acts after HostControl has created a form. It lets the form close instead of
		/// turning the close into a cancel.
		/// </summary>
		void Close();

		/// <summary>
		/// Turns the cancel option off on the control, and ReEnableCancel turns it back on.
		/// </summary>
		void DisableCancel();

		/// <summary>
		/// Besides enabling cancel again, the controller clears the cancelled flag so an earlier
		/// cancel no longer reports.
		/// </summary>
		void ReEnableCancel();


		Color GetBackgroundLabelColor(int barIndex);

		void SetBackgroundLabelColor(int barIndex, Color color);


		/// <summary>
		/// Returns whatever object was last stored for the index. This works even after the control
		/// is destroyed.
		/// </summary>
		BarProperties GetBarProperties(int barIndex);

		/// <summary>
		/// A null value is stored but not pushed to the control, and HostControl later replaces
		/// null slots with defaults.
		/// </summary>
		void SetBarProperties(int barIndex, BarProperties properties);


		Color GetForegroundLabelColor(int barIndex);

		void SetForegroundLabelColor(int barIndex, Color color);


		void SetBarValue(int barIndex, int val);

		void SetBarText(int barIndex, string text);

		void SetLabelValue(int barIndex, string val);

		/// <summary>
		/// The title is copied into the form caption each time HostControl runs.
		/// </summary>
		void SetTitle(string title);

		/// <summary>
		/// Raised with the controller as sender whenever the control reports a cancel click.
		/// </summary>
		event EventHandler Cancelled;

		/// <summary>
		/// The controller does no range check, so an index outside 0 to 2 throws
		/// IndexOutOfRangeException.
		/// </summary>
		IProgressBarThread GetThread(int barIndex);

        #region Obsolete

        /// <summary>
        /// The false flag makes these members compile with a warning, not an error.
        /// </summary>
        [Obsolete("Use PerformBarStep(index)", false)]
		void PerformBar1Step();

        [Obsolete("Use PerformBarStep(index)", false)]
        void PerformBar2Step();

        [Obsolete("Use PerformBarStep(index)", false)]
        void PerformBar3Step();

		[Obsolete("Use GetBackgroundLabelColor(index). Please change the code, this method will be removed in the next DDP version!", false)]
		Color GetBackgroundLabel1();

		[Obsolete("Use GetBackgroundLabelColor(index). Please change the code, this method will be removed in the next DDP version!", false)]
		Color GetBackgroundLabel2();

		[Obsolete("Use GetBackgroundLabelColor(index). Please change the code, this method will be removed in the next DDP version!", false)]
		Color GetBackgroundLabel3();

		[Obsolete("Use SetBackgroundLabelColor(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetBackgroundLabel1(Color color);

		[Obsolete("Use SetBackgroundLabelColor(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetBackgroundLabel2(Color color);

		[Obsolete("Use SetBackgroundLabelColor(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetBackgroundLabel3(Color color);


		[Obsolete("Use GetForegroundLabelColor(index). Please change the code, this method will be removed in the next DDP version!", false)]
		Color GetForegroundLabel1();

		[Obsolete("Use GetForegroundLabelColor(index). Please change the code, this method will be removed in the next DDP version!", false)]
		Color GetForegroundLabel2();

		[Obsolete("Use GetForegroundLabelColor(index). Please change the code, this method will be removed in the next DDP version!", false)]
		Color GetForegroundLabel3();


		[Obsolete("Use GetBarProperties(index). Please change the code, this method will be removed in the next DDP version!", false)]
		BarProperties GetBar1Properties();

		[Obsolete("Use GetBarProperties(index). Please change the code, this method will be removed in the next DDP version!", false)]
		BarProperties GetBar2Properties();

		[Obsolete("Use GetBarProperties(index). Please change the code, this method will be removed in the next DDP version!", false)]
		BarProperties GetBar3Properties();

		[Obsolete("Use SetForegroundLabelColor(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetForegroundLabel1(Color color);

		[Obsolete("Use SetForegroundLabelColor(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetForegroundLabel2(Color color);

		[Obsolete("Use SetForegroundLabelColor(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetForegroundLabel3(Color color);


		[Obsolete("Use SetBarProperties(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetBar1Properties(BarProperties properties);

		[Obsolete("Use SetBarProperties(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetBar2Properties(BarProperties properties);

		[Obsolete("Use SetBarProperties(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetBar3Properties(BarProperties properties);


		[Obsolete("Use SetBarValue(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetBar1Value(int val);

		[Obsolete("Use SetBarValue(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetBar2Value(int val);

		[Obsolete("Use SetBarValue(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetBar3Value(int val);


		[Obsolete("Use SetBarText(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetBar1Text(string text);

		[Obsolete("Use SetBarText(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetBar2Text(string text);

		[Obsolete("Use SetBarText(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetBar3Text(string text);


		[Obsolete("Use SetLabelValue(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetLabel1Value(string val);

		[Obsolete("Use SetLabelValue(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetLabel2Value(string val);

		[Obsolete("Use SetLabelValue(index). Please change the code, this method will be removed in the next DDP version!", false)]
		void SetLabel3Value(string val);
        #endregion

	}
}
