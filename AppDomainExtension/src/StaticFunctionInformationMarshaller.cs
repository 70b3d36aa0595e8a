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
	/// Generated marshaller class for Fdt::Dtm::Functions::IStaticFunctionInformation
	/// </summary>
	internal class StaticFunctionInformationMarshaller : MarshallerBase<IStaticFunctionInformation>, IStaticFunctionInformationRemoteable
	{
        #region Constructor
        /// <summary>
        /// Wraps the real static-function information object on the device-manager side.
        /// </summary>
        internal StaticFunctionInformationMarshaller(IStaticFunctionInformation realObject) : base(realObject)
		{
		}
		#endregion

		/// <summary>
		///	 Gets a list of StaticFunctions that are available for the device/Dtm.
		/// </summary>
		public ParameterCarrier<StaticFunctionInfo> GetStaticFunctions(ParameterCarrier<TypeInfo> type)
		{
			// A synchronous call: the TypeInfo carrier is unwrapped and the result is wrapped for
			// the return trip.
			return (InvokeSynchronous(RealObject.GetStaticFunctions, type));
		}
	}
}
