using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

using Callalor.DDP.DesktopServices.ContextManager;
using Callalor.DDP.FoundationObjects.Misc;
using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopFoundationLayer.ContextManagerImplementation
{
	/// <summary>
	/// Context Manager to keep track of the contexts created during the application run. It provides a good mechanism
	/// for the registration of the contexts and keeping track of the Contexts. This would help the objects in collecting.
	/// the group of objects of the same context.
	/// </summary>
	public class DFLContextManager : ContextManagerEvents, IContextManager
	{
		private readonly DFLContextCollection contextCollection;
		private readonly DFLActiveContextCollection activeContextCollection;
		private readonly DFLInactiveContextCollection inactiveContextCollection;

		public DFLContextManager()
		{
            ServiceManager.GetInstance().RegisterService(ContextManagerService.GUID, this);

			contextCollection = new DFLContextCollection();
			activeContextCollection = new DFLActiveContextCollection();
			inactiveContextCollection = new DFLInactiveContextCollection();
		}

		//implementing the interface function activate context 
		void IContextManager.ActivateContext(string guid, bool enabled)
		{
			// A context is in exactly one of the active or inactive lists; a request that matches
			// the current state, or an unknown GUID, changes nothing.
			Context ctx = activeContextCollection.Find(guid);

			if (null != ctx)
			{
				if (!enabled)
				{
					activeContextCollection.Remove(guid);
					inactiveContextCollection.Add(ctx);
					// The lists are updated before Enabled is set, so a state-change handler fired
					// by the setter already sees the context in its new list.
					ctx.Enabled = false;
				}
				return;
			}
			ctx = inactiveContextCollection.Find(guid);
			if (null != ctx)
			{
				if (enabled)
				{
					inactiveContextCollection.Remove(guid);
					activeContextCollection.Add(ctx);
					ctx.Enabled = true;
				}
				return;
			}
		}

		#region Public functions
		//Add a context to the system.
		public void AddContext(Context context)
		{
			// The normalized value is discarded; contexts are stored under their GUID exactly as
			// given.
			GuidHelper.NormalizeGUID(context.GUID);

			contextCollection.Add(context);
			
			// The initial list is chosen from Enabled at registration time.
			if (context.Enabled)
			{
				activeContextCollection.Add(context);
			}
			else
			{
				inactiveContextCollection.Add(context);
			}

			//Listening on the context 
			context.ContextStateChanged += new EventHandler(ContextStateChangedEventHandler);

			//Calling the context created event 
			OnContextCreated(this, new ContextCreatedEventArgs(context));
		}

		//Remove the objects present in this context
        public void RemoveContext(Context context)
        {
            contextCollection.Remove(context.GUID);

            if (context.Enabled)
            {
                activeContextCollection.Remove(context.GUID);
            }
            else
            {
                inactiveContextCollection.Remove(context.GUID);
            }
            // A new delegate over the same target and method compares equal, so this unsubscribes
            // the handler added in AddContext.
            context.ContextStateChanged -= new EventHandler(ContextStateChangedEventHandler);
        }


        // Events and corresponding delegate functions to call the events
        private ContextCreatedEventHandler contextCreated;
        private ContextStateChangedEventHandler contextStateChanged;

        public override event ContextCreatedEventHandler ContextCreated
        {
            // Synchronized accessors lock on the instance, so adding and removing handlers from
            // several threads does not lose subscriptions.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { contextCreated += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { contextCreated -= value; }
        }

        public override event ContextStateChangedEventHandler ContextStateChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { contextStateChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { contextStateChanged -= value; }
        }


        //Context Created event invokation.
        public void OnContextCreated(object sender, ContextCreatedEventArgs args)
        {
            // Invoking the context created event
            if (null != contextCreated)
            {
                // Handlers run on the calling thread, after the context is already in all
                // collections.
                contextCreated(sender, args);
            }
        }


        //Context State Changed event invokation.
        public void OnContextStateChanged(ContextStateChangedEventArgs args)
        {
            if (null != contextStateChanged)
            {
                contextStateChanged(this, args);
            }
        }
        #endregion Public functions

        #region IContextManager Members

        ContextManagerEvents IContextManager.Events
        {
            get { return this; }
        }

        #endregion


        #region Private function
        //Context state changed event handler for the events events.
        private void ContextStateChangedEventHandler(object sender, System.EventArgs args)
        {
            // A non-ContextStateChangedEventArgs argument is passed on as null to listeners.
            ContextStateChangedEventArgs contextEventArgs = args as ContextStateChangedEventArgs;
            OnContextStateChanged(contextEventArgs);
        }
		#endregion
	}
}
