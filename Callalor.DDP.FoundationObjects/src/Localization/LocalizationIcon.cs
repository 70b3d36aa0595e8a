/*
 * Icon that holds a fixed value or one translated from its token. A change of token, constant
 * value or UI culture runs OnLocalizationObjectChanged, which re-translates only while no constant
 * icon is set.
 */
using System.Drawing;

namespace Callalor.DDP.FoundationObjects.Localization
{
    public class LocalizationIcon : LocalizationObject
    {
        private Icon _constantIcon ;
        private Icon _languageIcon ;

        /// <summary>
        /// A non-null constant icon always wins over the translated one.
        /// </summary>
        public Icon Value { get { return _constantIcon ?? _languageIcon ; } }

        public Icon ConstantValue
        {
            get { return _constantIcon ; }
            set
            {
                _constantIcon = value;
                OnLocalizationObjectChanged ( ) ;
            }
        }

        #region "Public Methods"
        public override void OnLocalizationObjectChanged ( )
        {
            // With a constant set, the translated icon is not refreshed and may be stale; the
            // manager must be set before this runs, or it throws NullReferenceException.
            if ( _constantIcon == null ) _languageIcon = _theLocalizationManager.TranslateIcon ( _token ) ;
            base.OnLocalizationObjectChanged ( ) ;
        }
        #endregion
    }
}
