using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.HostedControls;

namespace Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation
{
	/// <summary>
	/// Describes a page by its URI and shows it in a browser control.
	/// </summary>
	public class DFLHostedURIDescription : HostedURIDescription, IControlDescriptionImpl
	{
		private WebBrowser _browser;

		public DFLHostedURIDescription()
		{
		}

		/// <summary>
		/// Raised when the browser control is created.
		/// </summary>
		public event ControlReadyToUseEventHandler ControlReadyToUse;

		/// <summary>
		/// Creates the browser control.
		/// </summary>
		public override Control CreateControl()
		{
			_browser = new WebBrowser();
			if (ControlReadyToUse != null)
			{
				ControlReadyToUse(this, new DFLControlReadyToUseEventArgs(_browser));
			}
			return _browser;
		}

		/// <summary>
		/// Shows the page of the URI in the browser control.
		/// </summary>
		public void Navigate()
		{
			if (_browser != null && URI != null)
			{
				_browser.Navigate(URI);
			}
		}

		/// <summary>
		/// Loads the shown page again.
		/// </summary>
		public void Refresh()
		{
			if (_browser != null)
			{
				_browser.Refresh();
			}
		}
	}
}
