namespace Callalor.DDP.DocumentManager
{
	using Callalor.DDP.FoundationObjects;
	using Callalor.DDP.FoundationObjects.Services;

	/// <summary>
	/// Used for getting the ProjectAccess Interface from LogicalObjects.
	/// </summary>
	public class ProjectAccessService : IServiceInfo
	{
		/// <summary>
		/// Specifies the Global Unique IDentifier for IProject interface.
		/// </summary>
		public static readonly string GUID = "{D140EE2F-C2A4-4351-A482-3FC7D2BA1F96}";

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectAccessService"/> class.
		/// </summary>
		public ProjectAccessService()
		{
		}
	}
}
