/*
 * Works out where a DTM's binary lives for three FDT generations. FDT1 is looked up through the
 * COM registry, going from ProgId to CLSID to the InprocServer32 default value. FDT2 is built from
 * the common files FDT install folder, the DTM root path and the assembly name. FDT3 comes from
 * the assembly path in the DTM reference. Each method takes dtmInfoEntry as given, so a null entry
 * fails on DtmRootPath.
 */
using System;
using System.Globalization;
using System.IO;
using Fdt.Dtm;
using Microsoft.Win32;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationViews.Service
{
	public class FdtHelper
	{
		private const string ClassIdKey = "Clsid";
		private const string CommonProgramW6432 = "CommonProgramW6432";
		private const string CurrentVersionPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion";
		private const string DtmInstallRootPath = @"FDT\DTMs";
		private const string Fdt = "FDT";
		private const string InprocServerKey = "InprocServer32";
		private const string Wow6432Dir = "CommonW6432Dir";

		/// <summary>
		/// For progId "A.B" the keys read are "A.B\Clsid" and then
		/// "Clsid\&lt;classId&gt;\InprocServer32", both under HKEY_CLASSES_ROOT. Passing null as
		/// the value name reads each key's default value. The result is empty for an empty progId
		/// or a missing class id, but null when the InprocServer32 key or value is absent.
		/// </summary>
		public static string GetFdt1ExecutablePath(string progId)
		{
			string executablePath = string.Empty;
			if (!string.IsNullOrEmpty(progId))
			{
				string path = Path.Combine(progId, ClassIdKey);

				string classId = GetValueFromRegistry(Registry.ClassesRoot, path, null);
				if (!string.IsNullOrEmpty(classId))
				{
					string pathToInprocServer = Path.Combine(ClassIdKey, classId, InprocServerKey);
					executablePath = GetValueFromRegistry(Registry.ClassesRoot, pathToInprocServer, null);
				}
			}

			return executablePath;
		}

		public static string GetFdt2ExecutablePath(IDtmInfoEntry dtmInfoEntry)
		{
			IDtmInfoEntryFdt2 fdt2DtmInfoEntry = dtmInfoEntry as IDtmInfoEntryFdt2;

			string dtmRootPath = dtmInfoEntry.DtmRootPath;
			// Returns empty when there is no root path or the entry is not an FDT2 entry with a
			// DTM reference; a rooted root path is then returned unchanged.
			if (string.IsNullOrEmpty(dtmRootPath) || fdt2DtmInfoEntry?.DtmRefFdt2 == null)
			{
				return string.Empty;
			}

			global::Fdt.Deployment.AssemblyInfo assemblyInfo = fdt2DtmInfoEntry.DtmRefFdt2.AssemblyInfo;

			if (!string.IsNullOrEmpty(dtmRootPath) && Path.IsPathRooted(dtmRootPath))
			{
				return dtmRootPath;
			}

			string fdtInstallPath;
			// IF we install 64 bit DTMS we need to take the WOW6432 installation of the FDT.
			if (assemblyInfo.SupportedTargetPlatform == global::Fdt.Deployment.TargetPlatform.X64)
			{
				fdtInstallPath = GetValueFromRegistry(Registry.LocalMachine, CurrentVersionPath, Wow6432Dir);
				if (string.IsNullOrEmpty(fdtInstallPath))
				{
					string programW6432 = Environment.GetEnvironmentVariable(CommonProgramW6432);
					if (programW6432 != null) fdtInstallPath = Path.Combine(programW6432, Fdt);
				}
			}
			else
			{
				// Non-X64 DTMs use the common program files folder; for example, root path "V/D"
				// and assembly "Dtm" give "<common>\FDT\DTMs\V\D\Dtm.dll" after slashes become
				// backslashes.
				fdtInstallPath = SystemHelper.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
			}

			// Only a null base folder throws; an empty one passes through and yields a relative
			// path.
			if (fdtInstallPath == null)
			{
				throw new InvalidOperationException("Unable to determine FDT special folder <DTM>.");
			}

			// Root path where all DTMs are installed.
			fdtInstallPath = Path.Combine(fdtInstallPath, DtmInstallRootPath);

			if (!string.IsNullOrEmpty(dtmRootPath))
			{
				string assemblyFileName = string.Format(CultureInfo.CurrentCulture, "{0}.dll", assemblyInfo.Name);
				fdtInstallPath = Path.Combine(fdtInstallPath, dtmRootPath, assemblyFileName);
			}

			return fdtInstallPath.Replace('/', '\\');
		}

		public static string GetFdt3ExecutablePath(IDtmInfoEntry dtmInfoEntry)
		{
			IDtmInfoEntryFdt3 fdt3DtmInfoEntry = dtmInfoEntry as IDtmInfoEntryFdt3;

			string dtmRootPath = dtmInfoEntry.DtmRootPath;
			DynamicClassReference dtmRef = fdt3DtmInfoEntry?.DtmRefFdt3;

			if (string.IsNullOrEmpty(dtmRootPath) || dtmRef == null)
			{
				return string.Empty;
			}

			if (!string.IsNullOrEmpty(dtmRootPath) && Path.IsPathRooted(dtmRootPath))
			{
				return dtmRootPath;
			}

			// A non-rooted root path still has to be non-empty to get here, but the result is the
			// local file path of the referenced assembly's URI.
			dtmRootPath = dtmRef.AssemblyInfo.Path.LocalPath;

			return dtmRootPath;
		}

		/// <summary>
		/// Returns null when the key does not exist or the value is not a string; the key is
		/// disposed after reading.
		/// </summary>
		private static string GetValueFromRegistry(RegistryKey rootKey, string keyPath, string key)
		{
			string value = null;

			using (RegistryKey registryKey = rootKey.OpenSubKey(keyPath))
			{
				if (registryKey != null) value = registryKey.GetValue(key) as string;
			}

			return value;
		}
	}
}
