/*
 * Wraps a factory object obtained at construction and forwards every property access and method
 * call to it unchanged, with no logic of its own. The object comes from
 * RuntimeFrameReflectionFactory.CreateRuntimeInstance, given a relative folder and a full type
 * name, so callers depend only on the IDbAdapterConverterFactory interface.
 */
using System;

namespace MelmeNix.Runtime.BackwardCompatible
{
	/// <summary>
	/// This implements a factory that can create DbAdapterConverter.
	/// </summary>
	public class DbAdapterConverterReflectionFactory : IDbAdapterConverterFactory
	{
		/// <summary>
		/// The one object that every member delegates to; it is assigned once in the constructor
		/// and, being readonly, never replaced.
		/// </summary>
		private readonly IDbAdapterConverterFactory implObject;

		/// <summary>
		/// Initializes a new instance of the DbAdapterConverterReflectionFactory class.
		/// </summary>
		public DbAdapterConverterReflectionFactory()
		{
			// Both the folder path and the type name are fixed here, so every instance of this
			// class is built on the same implementation type.
			implObject = RuntimeFrameReflectionFactory.CreateRuntimeInstance<IDbAdapterConverterFactory>(@"API\bin\Converter\", @"MelmeNix.Runtime.BackwardCompatible.DbAdapterConverterFactory");
		}

		public TypeBindingPolicy BindingPolicy
		{
			get
			{
				return this.implObject.BindingPolicy;
			}
			set
			{
				// Setting passes straight through, so the policy is held by the wrapped object and
				// the getter returns whatever that object holds.
				this.implObject.BindingPolicy = value;
			}
		}

		#region IDbAdapterConverterFactory implementation
		public IDbAdapterConverter CreateDbAdapterConverter(IRuntimeFrame runtimeFrame)
		{
			return this.implObject.CreateDbAdapterConverter(runtimeFrame);
		}

		public IEngineeringDataConverter CreateEngineeringDataConverter(IRuntimeFrame runtimeFrame, EngineeringDataVersions sourceVersion)
		{
			return this.implObject.CreateEngineeringDataConverter(runtimeFrame, sourceVersion);
		}

		public EngineeringDataVersions GetProjectEngineeringDataVersion(byte[] projectEngineeringData)
		{
			return this.implObject.GetProjectEngineeringDataVersion(projectEngineeringData);
		}

		public EngineeringDataVersions GetTopologyNodeEngineeringDataVersion(byte[] topologyNodeEngineeringData)
		{
			return this.implObject.GetTopologyNodeEngineeringDataVersion(topologyNodeEngineeringData);
		}
		
		/// <summary>
		/// Like the other two version queries, this returns the implementation's answer as is.
		/// </summary>
		public EngineeringDataVersions GetDtmEngineeringDataVersion(byte[] dtmEngineeringData)
		{
			return implObject.GetDtmEngineeringDataVersion(dtmEngineeringData);
		}
		#endregion IDbAdapterConverterFactory implementation
	}
}
