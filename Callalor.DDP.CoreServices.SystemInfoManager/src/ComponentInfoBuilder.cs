using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace Callalor.DDP.CoreServices.SystemInfoManager
{
	/// <summary>
	/// Collects the product information: the components (assemblies) the program has loaded, with
	/// their versions and locations.
	/// </summary>
	public class ComponentInfoBuilder : InfoBuilder
	{
		private readonly List<string> _components = new List<string>();

		/// <summary>
		/// Lists the loaded components in name order.
		/// </summary>
		/// <returns>false when the collection was cancelled</returns>
		public override bool GatherInformation()
		{
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			Array.Sort(assemblies, delegate(Assembly first, Assembly second) { return string.Compare(first.FullName, second.FullName, StringComparison.OrdinalIgnoreCase); });
			OnReportQuantity((uint)assemblies.Length);
			_components.Clear();
			foreach (Assembly assembly in assemblies)
			{
				AssemblyName name = assembly.GetName();
				string location = assembly.IsDynamic ? string.Empty : assembly.Location;
				_components.Add(name.Name + " " + name.Version + " " + location);
				if (OnProgressStatus())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// One line a component.
		/// </summary>
		public override string GetFormattedInfo()
		{
			StringBuilder infos = new StringBuilder();
			infos.Append("Components\r\n==========\r\n");
			foreach (string component in _components)
			{
				infos.Append(component + "\r\n");
			}
			return infos.ToString();
		}
	}
}
