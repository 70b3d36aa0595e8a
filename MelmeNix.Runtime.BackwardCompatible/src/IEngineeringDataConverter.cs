namespace MelmeNix.Runtime.BackwardCompatible
{
	/// <summary>
	/// This defines the required member functions an engineering data converter must support.
	/// </summary>
	public interface IEngineeringDataConverter
	{
		TypeBindingPolicy BindingPolicy
		{
			get;
		}

		/// <summary>
		/// Each method converts one blob from the source version given at creation and returns the
		/// converted bytes.
		/// </summary>
		byte[] ConvertDtmEngineeringData(byte[] data);

		byte[] ConvertTopologyNodeEngineeringData(byte[] data);

		byte[] ConvertProjectEngineeringData(byte[] data);
	}
}
