/*
 * Central localization service that owns the current thread's cultures and notifies listeners when
 * they change. A static ServicesCreationManager hands out instances by GetInstance, and a static
 * ResourceItemCache is built by InitializeResourcesItemCache, updated by UpdateResourceAssembly
 * and serialized by OnShutDown. CreateLocalizationManager builds DefaultResource or
 * AssemblyResource objects linked back to this manager. ChangeUICulture sets the thread cultures
 * and then raises UICultureChanged, whose handlers each run on their own, so one failing handler
 * is reported without stopping the rest.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.FoundationObjects.Localization
{
    public class UICultureChangedEventArgs : EventArgs
    {
        protected CultureInfo cultureInfo ;

        public UICultureChangedEventArgs ( ) { }

        public UICultureChangedEventArgs ( CultureInfo cultureInfo ) { this.cultureInfo = cultureInfo ; }

        public CultureInfo UICultureInfo { get { return cultureInfo ; }  set { cultureInfo = value ; } }
    }

    public class GlobalResourceManager
    {
        /// <summary>
        /// Shared by every instance; GetInstance and RemoveInstance go through it.
        /// </summary>
        private static readonly ServicesCreationManager<GlobalResourceManager> _serviceCreationManager = new ServicesCreationManager<GlobalResourceManager>();
        /// <summary>
        /// Null until InitializeResourcesItemCache runs; OnShutDown and UpdateResourceAssembly
        /// dereference it and throw NullReferenceException if called first.
        /// </summary>
        private static ResourceItemCache _resourceItemCache ;
        /// <summary>
        /// Backing delegate for UICultureChanged, read by OnUICultureChanged.
        /// </summary>
        private UICultureChangedHandler h ;

        public GlobalResourceManager ( )
        {
            try 
            { 
                InstantiateUtils.CanInstantiateObject (typeof(ServicesCreationManager<GlobalResourceManager>),typeof(GlobalResourceManager)) ;
            }
            catch
            {
                System.Diagnostics.Trace.WriteLine ( "Exception was thrown from the GlobalResourceManager constructor!" ) ;
                // The bare throw rethrows the original exception with its stack trace after the
                // trace line is written.
                throw ;
            }
        }

        internal static ResourceItemCache ResourceItemCache { get { return _resourceItemCache ; } }

        /// <summary>
        /// Reads the calling thread only; other threads may hold a different culture.
        /// </summary>
        public CultureInfo CurrentUICulture { get { return Thread.CurrentThread.CurrentUICulture ; } }

        #region "RegionStatic"
        public static GlobalResourceManager GetInstance ( ) { return _serviceCreationManager.GetServiceInstance ( ) ; }

        public static GlobalResourceManager GetInstance ( string guid ) { return _serviceCreationManager.GetServiceInstance ( guid ) ; }

        public static void RemoveInstance ( string guid ) { _serviceCreationManager.RemoveInstance ( guid ) ; }

        public static void InitializeResourcesItemCache ( ) { _resourceItemCache = new ResourceItemCache ( ) ; }

        public static void OnShutDown ( ) { _resourceItemCache.Serialize ( ) ; }

        public static void UpdateResourceAssembly ( Assembly assembly ) { _resourceItemCache.UpdateResourceAssembly ( assembly ) ; }

        #endregion

        #region "Public Methods"
        /// <summary>
        /// Any type other than Default or AssemblyResource falls through and returns null.
        /// </summary>
        public LocalizationManager CreateLocalizationManager ( LocalizationManagerTypes type )
        {
            switch ( type )
            {
                case LocalizationManagerTypes.Default :
                    var defResource = new DefaultResource ( ) ;
                    defResource.Manager = this ;
                    return defResource ;

                case LocalizationManagerTypes.AssemblyResource :
                    var assemblyResource = new AssemblyResource ( ) ;
                    assemblyResource.Manager = this ;
                    return assemblyResource ;
            }

            return null ;
        }

        public void ChangeUICulture ( CultureInfo culture )
        {
            // A null culture is ignored and no event is raised.
            if ( culture == null ) return ;

            // Only the calling thread's cultures change.
            Thread.CurrentThread.CurrentUICulture = culture ;
            // For any culture whose name starts with "tr-", formatting uses
            // FakedCultureInfo("tr-TR"), so "tr-TR" formats numbers and dates as Turkish but cases
            // text with de-DE rules; "en-US" is used as is. The UI culture stays the real one.
            Thread.CurrentThread.CurrentCulture = culture.Name.StartsWith ( "tr-" ) ? new FakedCultureInfo ( "tr-TR" ) : culture;
            // Listeners run after both thread cultures are set, so they see the new values.
            OnUICultureChanged ( culture ) ;
        }

        #endregion

        #region "Events"
        public event UICultureChangedHandler UICultureChanged
        {
            // Synchronized add and remove lock on the instance, so concurrent subscriptions do not
            // lose each other.
            [MethodImpl(MethodImplOptions.Synchronized)]add { h += value ; }
            [MethodImpl(MethodImplOptions.Synchronized)]remove { h -= value ; }
        }

        /// <summary>
        /// Calls each handler one at a time through reflection rather than invoking the multicast
        /// delegate, so a handler that throws does not stop the rest.
        /// </summary>
        protected void OnUICultureChanged ( CultureInfo culture )
        {
            if ( h != null )
            {
                var args = new UICultureChangedEventArgs ( culture ) ;
                Delegate[] cblist = h.GetInvocationList ( ) ;
                object[] callbackargs = {this , args} ;

                foreach ( Delegate del in cblist )
                {
                    // MethodInfo.Invoke wraps a handler's exception in TargetInvocationException,
                    // so that wrapper is what gets reported, with the original as its
                    // InnerException.
                    try { del.Method.Invoke ( del.Target , callbackargs ) ; }
                    catch ( Exception e ) 
                    { ExceptionReport.DoReport ( e ) ; }
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Culture that keeps its parent's name and formats but returns the de-DE TextInfo, so ToUpper
    /// and ToLower under it follow German casing.
    /// </summary>
    public class FakedCultureInfo : CultureInfo
    {
        /// <summary>
        /// Created once and shared by every instance.
        /// </summary>
        private static readonly CultureInfo _german = new CultureInfo ( "de-DE" ) ;

        public FakedCultureInfo ( string parent ) : base ( parent ) { }

        public override System.Globalization.TextInfo TextInfo { get { return _german.TextInfo ; } }
    }
}
