using System;

namespace MelmeNix.Runtime.BackwardCompatible
{
	/// <summary>
	/// The converter factory that <see cref="DbAdapterConverterReflectionFactory"/> loads: it makes the converters that copy
	/// the projects of an older project database into a current one.
	/// </summary>
	public class DbAdapterConverterFactory : IDbAdapterConverterFactory
	{
		public TypeBindingPolicy BindingPolicy
		{
			get;
			set;
		}

		#region IDbAdapterConverterFactory implementation
		public IDbAdapterConverter CreateDbAdapterConverter(IRuntimeFrame runtimeFrame)
		{
			return new DbAdapterConverter(this.BindingPolicy);
		}

		/// <summary>
		/// No converter of engineering data formats is in this build: these members throw NotSupportedException.
		/// </summary>
		public IEngineeringDataConverter CreateEngineeringDataConverter(IRuntimeFrame runtimeFrame, EngineeringDataVersions sourceVersion)
		{
			throw new NotSupportedException("No engineering data converter is in this build.");
		}

		public EngineeringDataVersions GetProjectEngineeringDataVersion(byte[] projectEngineeringData)
		{
			throw new NotSupportedException("No engineering data converter is in this build.");
		}

		public EngineeringDataVersions GetTopologyNodeEngineeringDataVersion(byte[] topologyNodeEngineeringData)
		{
			throw new NotSupportedException("No engineering data converter is in this build.");
		}

		public EngineeringDataVersions GetDtmEngineeringDataVersion(byte[] dtmEngineeringData)
		{
			throw new NotSupportedException("No engineering data converter is in this build.");
		}
		#endregion IDbAdapterConverterFactory implementation
	}
}
