namespace Callalor.DDP.DesktopServices.DesktopApplication
{
	/// <summary>
	/// The information handed to a desktop application when it is created.
	/// </summary>
	public interface IDesktopApplicationCreateInfo
	{
		/// <summary>
		/// The XML configuration string handed to LoadApplication.
		/// </summary>
		string XmlConfiguredInfo
		{
			get;
		}

		string[] StartUpArguments
		{
			get;
		}
	}
}
