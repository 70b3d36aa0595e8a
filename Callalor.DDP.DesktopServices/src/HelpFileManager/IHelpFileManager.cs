using System.Windows.Forms;
using Microsoft.Win32;

using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopServices.HelpFileManager
{
	/// <summary>
	/// This interfaces provides access to registered help files.
	/// </summary>
	public interface IHelpFileManager
	{
		/// <summary>
		/// Takes an explicit help file; the other overload uses HelpFileName.
		/// </summary>
		void ShowHelp(Control parent, string helpFile, string key);

		/// <summary>
		/// Uses the registered help file.
		/// </summary>
		void ShowHelp(Control parent, string key);

		string HelpFileName
		{
			get;
		}
	}
}
