using System;
using System.Diagnostics;
using System.Windows.Forms;

using Callalor.DDP.BaseUtils.Win32APIHelper;

namespace Callalor.DDP.EngineeringDesktop.FrameWindow
{
	/// <summary>
	/// The entry point of the engineering desktop.
	/// </summary>
	internal static class ENGProgram
	{
		/// <summary>
		/// Creates the frame window and runs it; the frame's start-up sequence does the rest.
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{
			long mainTickCount = Win32APIHelper.GetTickCount();
			long startTickCount = mainTickCount - (long)(DateTime.Now - Process.GetCurrentProcess().StartTime).TotalMilliseconds;

			Application.Run(new ENGFrameWindow(args, startTickCount, mainTickCount));
		}
	}
}
