/*
 * Image with the same constant-or-translated pattern as the icon and string types. Each change of
 * token, constant value or UI culture re-translates through the linked LocalizationManager unless
 * a constant image overrides it, then notifies listeners.
 */
using System.Drawing;

namespace Callalor.DDP.FoundationObjects.Localization
{
    public class LocalizationImage : LocalizationObject
    {
        private Image _constantImage ;
        private Image _languageImage ;

        /// <summary>
        /// Returns the constant image whenever one is set.
        /// </summary>
        public Image Value { get { return _constantImage ?? _languageImage ; } }

        public Image ConstantValue
        {
            get { return _constantImage ; }
            set
            {
                _constantImage = value ;
                OnLocalizationObjectChanged ( ) ;
            }
        }

        #region "Public Methods"
        public override void OnLocalizationObjectChanged ( )
        {
            // Clearing the constant back to null triggers a fresh translation from the current
            // token.
            if ( _constantImage == null ) _languageImage = _theLocalizationManager.TranslateImage ( _token ) ;
            base.OnLocalizationObjectChanged ( ) ;
        }
        #endregion
    }
}
