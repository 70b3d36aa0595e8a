namespace Callalor.DDP.DesktopServices.DesktopApplication
{
	/// <summary>
	/// Desktop application that creates its actions separately.
	/// </summary>
	public interface IDesktopApplication2 : IDesktopApplication
	{
		/// <summary>
		/// Called separately from Create, so actions can be built at a different point in loading.
		/// </summary>
		void CreateActions();
	}
}
