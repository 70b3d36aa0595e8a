/*
 * Names the string keys for grid styling, grouped by region: the grid body, column headers with
 * grid lines, rows, group-row content, monitor-view message colors and the error-log window flash.
 * Each value equals its constant's name.
 */
namespace MelmeNix.Application.Infrastructure.OEM
{
    /// <summary>
    /// As const fields, these strings are inlined at compile time into any assembly that reads
    /// them.
    /// </summary>
    public static class GridControls
    {

        #region GridControl
        /// <summary>
        /// The grid body has one background Color key and three Brush keys, for background,
        /// foreground and mouse-over, plus the font Family, Size and Style triple.
        /// </summary>
        public const string GridControlBackgroundColor = "GridControlBackgroundColor";
        public const string GridControlBackgroundBrush = "GridControlBackgroundBrush";
        public const string GridControlForegroundBrush = "GridControlForegroundBrush";
        public const string GridControlMouseOverBrush = "GridControlMouseOverBrush";
        public const string GridControlFontFamily = "GridControlFontFamily";
        public const string GridControlFontSize = "GridControlFontSize";
        public const string GridControlFontStyle = "GridControlFontStyle";
        #endregion

        #region ColumnHeader
        /// <summary>
        /// Column headers mix Brush keys with one ForegroundColor key, so the header foreground
        /// exists as both a Color and a Brush.
        /// </summary>
        public const string GridControlColumnHeaderBackgroundBrush = "GridControlColumnHeaderBackgroundBrush";
        public const string GridControlColumnHeaderForegroundBrush = "GridControlColumnHeaderForegroundBrush";
        public const string GridControlColumnHeaderForegroundColor = "GridControlColumnHeaderForegroundColor";
        public const string GridControlColumnHeaderMouseOverBrush = "GridControlColumnHeaderMouseOverBrush";
        public const string GridControlColumnHeaderMousePressedBrush = "GridControlColumnHeaderMousePressedBrush";

        public const string GridControlColumnHeaderFontFamily = "GridControlColumnHeaderFontFamily";
        public const string GridControlColumnHeaderFontSize = "GridControlColumnHeaderFontSize";
        public const string GridControlColumnHeaderFontStyle = "GridControlColumnHeaderFontStyle";
        /// <summary>
        /// This key has neither a Color nor a Brush suffix.
        /// </summary>
        public const string GridControlColumnSelectedBackground = "GridControlColumnSelectedBackground";

        /// <summary>
        /// Grid lines come as a Color and Brush pair sharing one stem.
        /// </summary>
        public const string GridControlGridLineColor = "GridControlGridLineColor";
        public const string GridControlGridLineBrush = "GridControlGridLineBrush";
        #endregion

        #region Row
        /// <summary>
        /// Row keys cover the add button's mouse-over background and the selected row background,
        /// both as Brushes.
        /// </summary>
        public const string GridControlAddButtonMouseOverBackgroundBrush = "GridControlAddButtonMouseOverBackgroundBrush";
        public const string GridControlRowSelectedBackgroundBrush = "GridControlRowSelectedBackgroundBrush";

        #endregion

        #region GroupRowContent
        /// <summary>
        /// Group-row content has a foreground and a background Brush and its own font triple.
        /// </summary>
        public const string GridControlGroupRowContentForegroundBrush = "GridControlGroupRowContentForegroundBrush";
        public const string GridControlGroupRowContentFontFamily = "GridControlGroupRowContentFontFamily";
        public const string GridControlGroupRowContentFontSize = "GridControlGroupRowContentFontSize";
        public const string GridControlGroupRowContentFontStyle = "GridControlGroupRowContentFontStyle";
        public const string GridControlGroupRowContentBackgroundBrush = "GridControlGroupRowContentBackgroundBrush";

        #endregion

        #region MonitorView
        /// <summary>
        /// There are four message levels (intern, info, warning and error), each with a Color key
        /// followed by a Brush key.
        /// </summary>
        public const string MonitorViewInternMessageForgroundColor = "MonitorViewInternMessageForgroundColor";
        public const string MonitorViewInternMessageForgroundBrush = "MonitorViewInternMessageForgroundBrush";
        public const string MonitorViewInfoMessageForgroundColor = "MonitorViewInfoMessageForgroundColor";
        public const string MonitorViewInfoMessageForgroundBrush = "MonitorViewInfoMessageForgroundBrush";
        public const string MonitorViewWarningMessageForgroundColor = "MonitorViewWarningMessageForgroundColor";
        public const string MonitorViewWarningMessageForgroundBrush = "MonitorViewWarningMessageForgroundBrush";
        public const string MonitorViewErrorMessageForgroundColor = "MonitorViewErrorMessageForgroundColor";
        public const string MonitorViewErrorMessageForgroundBrush = "MonitorViewErrorMessageForgroundBrush";
        #endregion

        #region ErrorLogView
        /// <summary>
        /// These are start and end Color keys for the error window flash, and no Brush keys exist
        /// for them.
        /// </summary>
        public const string ErrorWindowFlashingStartColor = "ErrorWindowFlashingStartColor";
        public const string ErrorWindowFlashingEndColor = "ErrorWindowFlashingEndColor";
        #endregion

    }
}
