/*
 * Base for localized values that carry a token and re-resolve it on change. Setting Manager hooks
 * the object to that manager's UICultureChanged, so a culture switch, a new token or, in
 * subclasses, a new constant value all run OnLocalizationObjectChanged. Subclasses override that
 * method to translate first and then call the base, which raises LocalizationObjectChanged.
 */
using System;
using System.Runtime.CompilerServices;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.FoundationObjects.Localization
{
    public class LocalizationObject
    {
        /// <summary>
        /// Null until Manager is set; subclasses translate through it, so Manager must be assigned
        /// before Token or a constant value changes.
        /// </summary>
        [CLSCompliant ( false )] protected LocalizationManager _theLocalizationManager = null ;
        [CLSCompliant ( false )] protected string _token ;

        public string Token
        {
            get { return _token ; }
            set
            {
                _token = value ;
                // Raises the change even if the new token equals the old one.
                OnLocalizationObjectChanged ( ) ;
            }
        }

        internal LocalizationManager Manager
        {
            get { return _theLocalizationManager ; }
            set
            {
                // Unhooks from the previous manager so it no longer calls back into this object.
                if ( _theLocalizationManager != null ) _theLocalizationManager.UICultureChanged -= UICultureChangedEventHandler ;
                _theLocalizationManager = value ;
                // Assigning null throws NullReferenceException here, after the old manager has
                // already been unhooked.
                _theLocalizationManager.UICultureChanged += UICultureChangedEventHandler ;
            }
        }

        #region "Event Section"
        public event LocalizationObjectChangedHandler LocalizationObjectChanged
        {
            // Synchronized accessors lock on the instance while changing the backing delegate i.
            [MethodImpl(MethodImplOptions.Synchronized)] add { i += value ; }
            [MethodImpl(MethodImplOptions.Synchronized)]remove { i -= value ; }
        }

        /// <summary>
        /// Subscribers get a new, empty EventArgs, not details of the change.
        /// </summary>
        public virtual void OnLocalizationObjectChanged ( ) { if ( i != null ) i ( this , new EventArgs ( ) ) ; }

        private LocalizationObjectChangedHandler i ;
        #endregion

        #region "Non Public Event Handlers"
        /// <summary>
        /// Any culture change from the linked manager re-resolves this object.
        /// </summary>
        protected void UICultureChangedEventHandler ( object sender , UICultureChangedEventArgs args )
        {
            OnLocalizationObjectChanged ( ) ;
        }
        #endregion
    }
}
