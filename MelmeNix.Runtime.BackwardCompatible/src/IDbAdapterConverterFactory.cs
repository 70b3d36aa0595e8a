/*
 * Contract for creating converters and for reading which EngineeringDataVersions value a block of
 * raw engineering data is in.
 */
namespace MelmeNix.Runtime.BackwardCompatible
{
	/// <summary>
	/// This defines the required member functions a converter factory must
	/// support.
	/// </summary>
	public interface IDbAdapterConverterFactory
	{
		/// <summary>
		/// Unlike on the converters, this policy can be set as well as read.
		/// </summary>
		TypeBindingPolicy BindingPolicy
		{
			get;
			set;
		}

		IDbAdapterConverter CreateDbAdapterConverter(IRuntimeFrame runtimeFrame);

		IEngineeringDataConverter CreateEngineeringDataConverter(IRuntimeFrame runtimeFrame, EngineeringDataVersions sourceVersion);

		/// <summary>
		/// These three version queries return a value suitable as the sourceVersion argument of
		/// CreateEngineeringDataConverter.
		/// </summary>
		EngineeringDataVersions GetProjectEngineeringDataVersion(byte[] projectEngineeringData);

		EngineeringDataVersions GetTopologyNodeEngineeringDataVersion(byte[] topologyNodeEngineeringData);

		EngineeringDataVersions GetDtmEngineeringDataVersion(byte[] dtmEngineeringData);
	}
}
