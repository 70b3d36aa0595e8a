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
	/// Generated proxy class for Fdt.Dtm.Functions::IStaticFunctionInformation
	/// </summary>
	internal class StaticFunctionInformationProxy : ProxyBase<IStaticFunctionInformationRemoteable>, Fdt.Dtm.Functions.IStaticFunctionInformation
	{
		#region Constructor
		/// <summary>
		/// Host-side counterpart of StaticFunctionInformationMarshaller.
		/// </summary>
		internal StaticFunctionInformationProxy(IStaticFunctionInformationRemoteable marshaller) : base(marshaller)
		{
		}
		#endregion

		/// <summary>
		///	 Gets a list of StaticFunctions that are available for the device/Dtm.
		/// </summary>
		public StaticFunctionInfo GetStaticFunctions(TypeInfo type)
		{
			// Blocks until the marshaller returns, then unwraps the StaticFunctionInfo.
			return (InvokeSynchronous(Marshaller.GetStaticFunctions, type));
		}
	}
}
