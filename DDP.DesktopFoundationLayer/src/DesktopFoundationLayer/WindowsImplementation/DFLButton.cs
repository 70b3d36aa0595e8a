/*
 * Pairs a Windows Forms button with either a standard button type or user button settings, and
 * records which of the two constructors built it. Only the field matching that constructor is set
 * and the other keeps its default, so callers check IsStandardButton before reading ButtonType or
 * ButtonSettings. The class derives from Button but holds the real control separately, and
 * GetButton returns that held control.
 */
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
    /// <summary>
    /// Holds a dialog button together with its standard type or its user settings.
    /// </summary>
    public class DFLButton : Button
    {
        #region [...] Fields

        #region [...] Private

        private readonly Button _button;
        private readonly ButtonTypes _btnType;
        private readonly ButtonSettings _btnSettings;
        private readonly bool _isStandardButton;

        #endregion Private

        #endregion Fields


        #region [...] Ctors and Dtor

        /// <summary>
        /// <see cref="DFLButton"/>
        /// </summary>
        public DFLButton(Button button, ButtonTypes btnType)
        {
            _button = button;
            _btnType = btnType;
            _isStandardButton = true;
        }

        /// <summary>
        /// <see cref="DFLButton"/>
        /// </summary>
        public DFLButton(Button button, ButtonSettings btnSettings)
        {
            _button = button;
            _btnSettings = btnSettings;
            _isStandardButton = false;
        }

        #endregion Ctors and Dtor

        #region [...] Properties

        #endregion Properties

        #region [...] Methods

        #region [...] Public

        /// <summary>
        /// Returns the wrapped control, not this instance; the modal form matches clicked and
        /// removed buttons against this value.
        /// </summary>
        public Button GetButton
        {
            get { return _button; }
        }

        public ButtonTypes ButtonType
        {
            get { return _btnType; }
        }

        /// <summary>
        /// Null for standard buttons, since only the settings constructor assigns it.
        /// </summary>
        public ButtonSettings ButtonSettings
        {
            get { return _btnSettings; }
        }

        public bool IsStandardButton
        {
            get { return _isStandardButton; }
        }

        #endregion Public
        #endregion Methods
    }
}
