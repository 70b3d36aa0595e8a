using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Callalor.DDP.CoreServices.SystemInfoManager
{
	/// <summary>
	/// Collects the file information: the files of the program's folder with their size, date and
	/// file version.
	/// </summary>
	public class FileInfoBuilder : InfoBuilder
	{
		private readonly List<string> _files = new List<string>();

		/// <summary>
		/// Lists the files of the program's folder and its subfolders.
		/// </summary>
		/// <returns>false when the collection was cancelled</returns>
		public override bool GatherInformation()
		{
			string directory = AppDomain.CurrentDomain.BaseDirectory;
			string[] paths = Directory.GetFiles(directory, "*", SearchOption.AllDirectories);
			Array.Sort(paths, StringComparer.OrdinalIgnoreCase);
			OnReportQuantity((uint)paths.Length);
			_files.Clear();
			foreach (string path in paths)
			{
				FileInfo file = new FileInfo(path);
				string version = FileVersionInfo.GetVersionInfo(path).FileVersion;
				_files.Add(path.Substring(directory.Length) + " " + file.Length + " " + file.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss") + " " + version);
				if (OnProgressStatus())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// One line a file.
		/// </summary>
		public override string GetFormattedInfo()
		{
			StringBuilder infos = new StringBuilder();
			infos.Append("Files\r\n=====\r\n");
			foreach (string file in _files)
			{
				infos.Append(file + "\r\n");
			}
			return infos.ToString();
		}
	}
}
