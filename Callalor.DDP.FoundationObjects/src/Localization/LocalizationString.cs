/*
 * String that holds a fixed value or a translation of its token. A change of token, constant
 * string or UI culture re-translates through the LocalizationManager unless a constant is set,
 * then raises the change event.
 */
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.FoundationObjects.Localization
{
    public class LocalizationString : LocalizationObject
    {
        private string _constantString ;
        private string _languageString ;

        /// <summary>
        /// A constant of "" still wins, since only null falls back to the translation.
        /// </summary>
        public string Value { get { return _constantString ?? _languageString ; } }

        public string ConstantValue
        {
            get { return _constantString ; }
            set
            {
                _constantString = value ;
                OnLocalizationObjectChanged ( ) ;
            }
        }

        #region "Public Methods"
        public override void OnLocalizationObjectChanged ( )
        {
            // Translation runs only while the constant is null; the manager must already be set.
            if ( _constantString == null ) _languageString = _theLocalizationManager.TranslateString ( _token ) ;
            base.OnLocalizationObjectChanged ( ) ;
        }
        #endregion
    }
}
