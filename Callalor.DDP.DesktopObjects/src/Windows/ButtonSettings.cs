namespace Callalor.DDP.DesktopObjects.Windows 
{
	using System;
	using System.Windows.Forms;


	/// <summary>
	/// Diese Klasse ButtonSettings ist ein Datencontainer mit einem Boolean und einer Enumeration.
	/// Die Klasse ButtonSettings enthält lediglich zwei member data, die keinen Event-Handlern zugeordnet sind
	/// und auch niemals den Parent (der Container in dem Sie vorkommen) nachlädt.
	/// </summary>
    public class ButtonSettings
    {
        #region DataMembt
        /// <summary>
        /// By default, a button click closes the dialog with DialogResult.OK.
        /// </summary>
        private bool                    _closeAfterClick    = true;
        private DialogResult            _dialogResult       = DialogResult.OK;

        #endregion
        #region CTOR
        /// <summary>
        /// Standard Konstruktor (leer).
        /// </summary>
        public ButtonSettings()
        {
        }
        /// <summary>
        /// Konstruktor mit Zuweisung der Felder für _dialogResult und _closeAfterClick.
        /// </summary>
        /// <param name="dialogResult">Definition der Schliesskonsequenzen.</param>
        /// <param name="closeAfterClick">Definition der Schliesskonsequenzen (<seealso cref="Callalor.DDP.DesktopObjects.Windows.ButtonSettings.CloseAfterClick">CloseAfterClick</seealso>).</param>
        public ButtonSettings(DialogResult dialogResult, bool closeAfterClick)
        {
            _dialogResult       = dialogResult;
            _closeAfterClick    = closeAfterClick;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Definition der Schliesskonsequenzen.
        /// </summary>
        public bool CloseAfterClick
        {
            get { return this._closeAfterClick; }
            set { this._closeAfterClick = value; }
        }
        /// <summary>
        /// Definition der Schliesskonsequenzen.
        /// </summary>
        public DialogResult DialogResult
        {
            get { return this._dialogResult; }
            set { this._dialogResult = value; }
        }
        #endregion
    }
}
