/*
 * Holds the configuration XML, startup argument array and active state reference that a desktop
 * application receives in its Create call. The values are fixed at construction and exposed
 * through read-only properties.
 */
using Callalor.DDP.DesktopServices.DesktopApplication;

namespace Callalor.DDP.DesktopFoundationLayer
{
	/// <summary>
	/// Default implementation of the IApplicationCreateInfo interface
	/// </summary>
	public class DFLDesktopApplicationCreateInfo : IDesktopApplicationCreateInfo
	{
		readonly string[] startUpArguments;
		readonly string xmlConfigurationInfo = string.Empty;
		readonly string activeStateReference = string.Empty;
		public DFLDesktopApplicationCreateInfo(string xmlConfigInfo, string[] startUpArguments, string activeStateReference)
		{
			this.xmlConfigurationInfo = xmlConfigInfo;
			this.startUpArguments = startUpArguments;
            this.activeStateReference = activeStateReference;
		}
		/// <summary>
		/// Returns whatever string was passed as xmlConfigInfo. The loader passes its
		/// startup-argument string here.
		/// </summary>
		public string XmlConfiguredInfo
		{
			get
			{
				return this.xmlConfigurationInfo;
			}
		}
		public string[] StartUpArguments
		{
			get
			{
				return this.startUpArguments;
			}
		}
		public string ActiveStateReference
		{
			get
			{
				return this.activeStateReference;
			}
		}
	}
}
