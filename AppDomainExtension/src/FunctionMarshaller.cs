using System;
using AppDomainExtension.Marshaller;
using AppDomainExtension.Carriers.Parameter;
using Fdt;
using Fdt.Dtm;
using FdtList = Fdt.FdtList<object>;
using Fdt.Dtm.Functions;
using FdtFunctions = Fdt.Dtm.Functions;

namespace AppDomainExtension
{
	/// <summary>
	/// Generated marshaller class for Fdt::Dtm::Functions::IFunction
	/// </summary>
	internal class FunctionMarshaller : MarshallerBase<IFunction>, IFunctionRemoteable
	{
	    /// <summary>
	    /// Remote subscribers; the real object's event is hooked only while this is non-null.
	    /// </summary>
	    private FunctionsChangedEventHandlerRemoteable _functionsChangedEventHandlerRemoteable;

		#region Public eventhandlers
		public event FunctionsChangedEventHandlerRemoteable FunctionsChanged
		{
			add
			{
				if (_functionsChangedEventHandlerRemoteable == null)
				{
					// Hooks the real DTM event only for the first remote subscriber, so it is
					// hooked once at most.
					RealObject.FunctionsChanged += RaiseFunctionsChanged;
				}
				_functionsChangedEventHandlerRemoteable += value;
			}
			remove
			{
				_functionsChangedEventHandlerRemoteable -= value;
				if (_functionsChangedEventHandlerRemoteable == null)
				{
					// Unhooks from the real object after the last remote subscriber leaves so it
					// no longer holds this marshaller.
					RealObject.FunctionsChanged -= RaiseFunctionsChanged;
				}
			}
		}
		#endregion

		#region Constructor
		internal FunctionMarshaller(IFunction realObject) : base(realObject)
		{
		}
		#endregion

		/// <summary>
		///	 The FunctionInfo property reports all static functions that are part of the Dtm. 
		/// This property provides also changed functions that state was set with MarkAsChanged.
		/// </summary>
		public ParameterCarrier<FunctionInfo> FunctionInfo
		{
			get
			{
				// Every read wraps the current FunctionInfo in a fresh carrier for transfer.
				return (ParameterCarrierFactory.Create(RealObject.FunctionInfo));
			}
		}

		private void RaiseFunctionsChanged(Guid dtmSystemTag, Fdt.Dtm.Functions.FunctionInfo functions)
		{
			if (_functionsChangedEventHandlerRemoteable != null)
			{
				// Each argument is wrapped separately to match the remoteable delegate signature.
				_functionsChangedEventHandlerRemoteable(ParameterCarrierFactory.Create(dtmSystemTag), ParameterCarrierFactory.Create(functions));
			}
		}
	}
}
