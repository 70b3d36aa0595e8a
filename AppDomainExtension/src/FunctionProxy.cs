/*
 * Adapts an IFunction remoteable marshaller back to the plain IFunction interface for local
 * callers. The FunctionInfo getter unwraps the carrier the marshaller returns through SafeGet.
 * FunctionsChanged keeps a single RaiseFunctionsChanged subscription on the marshaller for as long
 * as any local handler is attached. RaiseFunctionsChanged unwraps both carried arguments before
 * invoking the local delegate.
 */
using System;
using AppDomainExtension.Proxy;
using Fdt;
using Fdt.Dtm;
using FdtList = Fdt.FdtList<object>;
using Fdt.Dtm.Functions;
using FdtFunctions = Fdt.Dtm.Functions;
using AppDomainExtension.Carriers.Parameter;

namespace AppDomainExtension
{
    /// <summary>
    /// Generated proxy class for Fdt.Dtm.Functions::IFunction
    /// </summary>
    internal class FunctionProxy : ProxyBase<IFunctionRemoteable>, Fdt.Dtm.Functions.IFunction
    {
        private Fdt.Dtm.Functions.FunctionsChangedEventHandler _functionsChangedEventHandler;

        #region Public eventhandlers
        public event Fdt.Dtm.Functions.FunctionsChangedEventHandler FunctionsChanged
        {
            add
            {
                // Only the first local subscriber hooks the marshaller, so the remote side sees
                // one handler however many local ones are added.
                if(_functionsChangedEventHandler == null)
                {
                    Marshaller.FunctionsChanged += RaiseFunctionsChanged;
                }
                _functionsChangedEventHandler += value;
            }
            remove
            {
                _functionsChangedEventHandler -= value;
                // Once the last local handler is gone the field is null, so the remote
                // subscription is dropped as well.
                if (_functionsChangedEventHandler == null)
                {
                    Marshaller.FunctionsChanged -= RaiseFunctionsChanged;

                }
            }
        }
        #endregion
        
        #region Constructor
        internal FunctionProxy(IFunctionRemoteable marshaller) : base(marshaller)
        {
        }
        #endregion

        /// <summary>
		///	 The FunctionInfo property reports all static functions that are part of the Dtm. 
		/// This property provides also changed functions that state was set with MarkAsChanged.
		/// </summary>
        public Fdt.Dtm.Functions.FunctionInfo FunctionInfo
        {
            get
            {
                return (SafeGet(Marshaller.FunctionInfo));
            }
        }

        private void RaiseFunctionsChanged(ParameterCarrier<Guid > dtmSystemTag, ParameterCarrier<Fdt.Dtm.Functions.FunctionInfo > functions)
        {
            // The null check covers an event that arrives after every local handler has been
            // removed.
            if(_functionsChangedEventHandler != null)
            {
                _functionsChangedEventHandler(SafeGet(dtmSystemTag), SafeGet(functions));
            }
        }
    }
}
