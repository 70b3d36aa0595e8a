using System;
using System.Collections;

using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Misc 
{
   /// <devdoc>
   ///    <para>Provides a simple list of delegates with unique keys.</para>
   /// </devdoc>
   internal class EventSet {
      /// <devdoc>
      ///    <para>Gets or sets the delegate for the specified object.</para>
      /// </devdoc>
      public virtual Delegate this[Object key] {
          get {return (Delegate)events[key];}
          set {events[key] = value;}
      }

      /// <devdoc>
      ///    <para>Adds a delegate to the list.</para>
      /// </devdoc>
      public virtual void AddHandler(Object key, Delegate handler) {
          // Delegate.Combine with a null first argument returns the handler, so the first handler
          // for a key needs no special case.
          events[key] = Delegate.Combine((Delegate)events[key], handler);
      }

      /// <devdoc>
      /// <para>Removes a delegate from the list.</para>
      /// </devdoc>
      public virtual void RemoveHandler(Object key, Delegate handler) {
          // Removing the last handler leaves null under the key, which Fire treats as no handlers.
          events[key] = Delegate.Remove((Delegate)events[key], handler);
      }

      /// <summary>
      /// Each handler runs on its own, so an exception is reported and the remaining handlers still
      /// run.
      /// </summary>
      public virtual void Fire(object key, object sender, EventArgs args)
      {
        // determine the list of delegates which has to be fired now
        Delegate theHandler = (Delegate) events[key];

        if(theHandler!=null)
        {
          foreach(Delegate dele in theHandler.GetInvocationList())
          {
            try
            {
              // DynamicInvoke wraps a handler's exception in a TargetInvocationException, which is
              // what gets reported.
              dele.DynamicInvoke(new Object[]{sender, args});
            }
            catch(Exception e)
            {
              ExceptionReport.DoReport(e);
            }
          }
        }
      }

      protected Hashtable events = new Hashtable();
    }


    internal class CloneableEventHandlerList : EventSet, ICloneable
   {

        public object Clone()
        {
            CloneableEventHandlerList handlers = new CloneableEventHandlerList();
            // Hashtable.Clone is shallow, but delegates are immutable, so adding or removing on
            // either list leaves the other unchanged.
            handlers.events = (Hashtable)events.Clone();

            return handlers;
        }
    }
}
