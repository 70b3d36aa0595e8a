/*
 * Reads every property of the local WMI classes Win32_ComputerSystem, Win32_Processor and
 * Win32_OperatingSystem in the root\cimv2 namespace into three dictionaries, then renders them as
 * aligned text. GatherInformation first runs each query once only to count properties and reports
 * twice that total through OnReportQuantity. It then runs each searcher again and copies the
 * non-array values, calling OnProgressStatus after every property; a true result stops it with
 * false. GetFormattedInfo reads the dictionaries that GatherInformation filled, so it must run
 * afterwards. It writes them under headings and calls OnProgressStatus again for each entry it
 * writes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Management;
namespace Callalor.DDP.CoreServices.SystemInfoManager
{
	/// <summary>
	/// SystemInfo用来收集系统信息 采集Computer/CPU/OS相关的信息。
	/// </summary>
	public class SystemInfoBuilder : InfoBuilder
	{
		/// <summary>
		/// 操作系统的相关信息。
		/// </summary>
		private readonly Dictionary<string, object> _operatingSystemInfos;

		/// <summary>
		/// 计算机的相关信息。
		/// </summary>
		private readonly Dictionary<string, object> _computerSystemInfos;

		/// <summary>
		/// CPU的相关信息。
		/// </summary>
		private readonly Dictionary<string, object> _processorInfos;

		/// <summary>
		/// 构造方法。
		/// </summary>
		public SystemInfoBuilder()
		{
			// The dictionaries are created once and reused; GatherInformation clears each one
			// before refilling it, so a second run replaces the first run's values.
			_operatingSystemInfos = new Dictionary<string, object>();
			_computerSystemInfos = new Dictionary<string, object>();
			_processorInfos = new Dictionary<string, object>();
		}

		/// <summary>
		/// 采集系统信息。
		/// </summary>
		/// <returns> 是否执行成功 </returns>
		public override bool GatherInformation()
		{
			try
			{
				// Counting pass: it sums the property counts of every returned object, e.g. 60
				// computer-system, 50 processor and 60 OS properties give 170, and 340 is
				// reported.
				int quantitayOfData = 0;
				// Every query runs against the local machine, and all three searchers share this
				// one scope.
				ManagementScope scope = new ManagementScope("\\\\localhost\\root\\cimv2");
				ObjectQuery computerSystemQuery = new ObjectQuery("SELECT * FROM Win32_ComputerSystem");
				ManagementObjectSearcher computerSystemSearcher = new ManagementObjectSearcher(scope, computerSystemQuery);
				// This collection is only used for counting; the searcher's Get is called again
				// later to get a fresh collection for the copy pass.
				ManagementObjectCollection computerSystemMOC = computerSystemSearcher.Get();
				foreach (ManagementObject managementObject in computerSystemMOC)
				{
					quantitayOfData += managementObject.Properties.Count;
				}

				ObjectQuery processorQuery = new ObjectQuery("SELECT * FROM Win32_processor");
				ManagementObjectSearcher processorSearcher = new ManagementObjectSearcher(scope, processorQuery);
				ManagementObjectCollection processorMOC = processorSearcher.Get();
				foreach (ManagementObject managementObject in processorMOC)
				{
					quantitayOfData += managementObject.Properties.Count;
				}
					// query Win32_OperatingSystem for OS details
				ObjectQuery operatingSystemQuery = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");

					// query for OS info
				ManagementObjectSearcher operatingSystemSearcher = new ManagementObjectSearcher(scope, operatingSystemQuery);
				ManagementObjectCollection operatingSystemMOC = operatingSystemSearcher.Get();

				foreach (ManagementObject managementObject in operatingSystemMOC)
				{
					quantitayOfData += managementObject.Properties.Count;
				}
					
				// The doubled total covers one progress call per property here plus at most one
				// per stored entry during formatting.
				OnReportQuantity((uint)quantitayOfData * 2);

				// Clearing first keeps keys from an earlier run from lingering beside the new
				// values.
				_computerSystemInfos.Clear();
				computerSystemMOC = computerSystemSearcher.Get();
				foreach (ManagementObject mo in computerSystemMOC)
				{
					foreach (PropertyData pd in mo.Properties)
					{
						// Array-valued properties are not stored but still count toward progress.
						// With several objects, same-named keys are overwritten, so two processors
						// leave only the second one's values.
						if (!pd.IsArray)
						{
							_computerSystemInfos[pd.Name] = pd.Value;
						}

						// Progress is reported after every property, whether it was stored or not.
						// A true result returns false at once and leaves the dictionaries partly
						// filled.
						if (OnProgressStatus())
						{
							return false;
						}
					}
				}

				_processorInfos.Clear();
				processorMOC = processorSearcher.Get();
				foreach (ManagementObject mo in processorMOC)
				{
					foreach (PropertyData pd in mo.Properties)
					{
						if (!pd.IsArray)
						{
							_processorInfos[pd.Name] = pd.Value;
						}

						if (OnProgressStatus())
						{
							return false;
						}
					}
				}

				_operatingSystemInfos.Clear();
				operatingSystemMOC = operatingSystemSearcher.Get();
				foreach (ManagementObject managementObject in operatingSystemMOC)
				{
					foreach (PropertyData pd in managementObject.Properties)
					{
						if (!pd.IsArray)
						{
							_operatingSystemInfos[pd.Name] = pd.Value;
						}

						if (OnProgressStatus())
						{
							return false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// A failure in any query or copy step shows a message box with localized text plus
				// the exception message, then continues to the final return.
				System.Windows.Forms.MessageBox.Show(
					SystemInfoResourceManager.LoadString("SystemInfoBuilderError") + ex.Message,
					SystemInfoResourceManager.LoadString("SystemInfoErrorTitle"),
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Asterisk);
			}

			// Reached when all three copy passes finish without a cancelling progress result.
			return true;
		}

		/// <summary>
		/// 获取字典中的信息。
		/// </summary>
		/// <param name="table"> 字典 </param>
		/// <returns> 格式化后字符串 </returns>
		private string GetFormattedInfo(IDictionary<string, object> table)
		{
			// The padding width is the longest key length plus one, so each value starts one
			// column after the longest key. E.g. keys "Name" (4) and "Caption" (7) give a width of
			// 8, and "Name" gets four spaces. An empty table yields "".
			System.Text.StringBuilder infos = new System.Text.StringBuilder();
			int align = -1;
			foreach (string key in table.Keys)
			{
				align = Math.Max(key.Length, align);
			}
			align += 1;
			foreach (KeyValuePair<string, object> kv in table)
			{
				string formatK;
				string formatV;
				// Entries with a null value are skipped entirely, with no text and no progress
				// call.
				if (kv.Value != null && kv.Key != null)
				{
					formatK = kv.Key;
					formatV = kv.Value.ToString();
					infos.Append(formatK);
					for (int i = formatK.Length; i < align; i++)
					{
						infos.Append(" ");
					}
					infos.Append(formatV + "\r\n");

					// Cancelling mid-format returns an empty string for this table only; the
					// caller still appends its heading.
					if (OnProgressStatus())
					{
						return String.Empty;
					}
				}
			}
			return infos.ToString();
		}

		/// <summary>
		/// 格式化信息。
		/// </summary>
		/// <returns> 格式化后的信息 </returns>
		public override string GetFormattedInfo()
		{
			// Sections always appear in the order computer, processor, operating system. Each has
			// a blank line, the class name and an underline of equal length.
			System.Text.StringBuilder infos = new System.Text.StringBuilder();
			infos.Append("\r\n");
			infos.Append("Win32_ComputerSystem");
			infos.Append("\r\n");
			infos.Append("====================");
			infos.Append("\r\n");
			infos.Append(GetFormattedInfo(_computerSystemInfos));

			infos.Append("\r\n");
			infos.Append("Win32_Processor");
			infos.Append("\r\n");
			infos.Append("===============");
			infos.Append("\r\n");
			infos.Append(GetFormattedInfo(_processorInfos));

			infos.Append("\r\n");
			infos.Append("Win32_OperatingSystem");
			infos.Append("\r\n");
			infos.Append("=====================");
			infos.Append("\r\n");
			infos.Append(GetFormattedInfo(_operatingSystemInfos));
			return infos.ToString();
		}
	}
}
