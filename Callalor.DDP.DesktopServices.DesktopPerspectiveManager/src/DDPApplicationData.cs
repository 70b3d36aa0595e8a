using System;
using System.Reflection;

namespace Callalor.DDP.DesktopServices.DesktopPerspectiveManager
{
	/// <summary>
	/// Abstraction Layer for load the correct dll
	/// </summary>
	public class DDPApplicationData
	{
		/// <summary>
		/// These fields are written only through SetData, so an instance always carries a non-empty
		/// assembly name and type name.
		/// </summary>
		private string _assemblyName;
		private string _typeName;
		private string _xmlConfiguration;
		private bool _unloadApplication;
		
		/// <summary>
		/// standard constructor, params must be defined, no default behavior
		/// </summary>
		/// <param name="assemblyName">name of the assembly that is to be loaded</param>
		/// <param name="typeName">typename for creating instance of the type in the assembly</param>
		public DDPApplicationData(string assemblyName, string typeName)
		{
			// Without the flag, an already loaded application defaults to being unloaded, and no
			// XML configuration is passed.
			SetData(assemblyName,typeName, null, true);
		}

		/// <summary>
		/// standard constructor, params must be defined, no default behavior
		/// </summary>
		/// <param name="assemblyName">name of the assembly that is to be loaded</param>
		/// <param name="typeName">typename for creating instance of the type in the assembly</param>
		/// <param name="unloadApplication">if the application must be unloaded if it is already loaded.</param>
		public DDPApplicationData(string assemblyName, string typeName, bool unloadApplication)
		{
			SetData(assemblyName,typeName, null, unloadApplication);
		}

		/// <summary>
		/// standard constructor, params must be defined, no default behavior
		/// </summary>
		/// <param name="assemblyName">name of the assembly that is to be loaded</param>
		/// <param name="typeName">typename for creating instance of the type in the assembly</param>
		/// <param name="xmlConfiguration">serialized application configuration</param>
		/// <param name="unloadApplication">if the application must be unloaded if it is already loaded.</param>
		public DDPApplicationData(string assemblyName, string typeName, string xmlConfiguration, bool unloadApplication)
		{
			SetData(assemblyName,typeName, xmlConfiguration, unloadApplication);
		}

		private void SetData(string assemblyName, string typeName, string xmlConfiguration, bool unloadApplication)
		{
			// Both checks run before any field is assigned, so a failed construction never leaves
			// a half-filled object; a plain Exception is thrown rather than ArgumentException.
			if (string.IsNullOrEmpty(assemblyName))
			{
				throw new Exception("The Assembly Name can not be null or empty string. Please use an existing assembly name.");
			}
			if (string.IsNullOrEmpty(typeName))
			{
				throw new Exception("The Type name can not be null or empty string. Please use an existing type name.");
			}
			_assemblyName = assemblyName;
			_typeName = typeName;
			// A null configuration is allowed and stored as is, so readers of XmlConfiguration
			// must handle null.
			_xmlConfiguration = xmlConfiguration;
			_unloadApplication = unloadApplication;
		}

		/// <summary>
		/// properties for private members
		/// </summary>
		public string AssemblyName{	get { return _assemblyName;	} }
		/// <summary>
		/// properties for private members
		/// </summary>
		public string TypeName{ get { return _typeName;	} }
		/// <summary>
		/// properties for private members
		/// </summary>
		public string XmlConfiguration { get { return _xmlConfiguration; } }
		/// <summary>
		/// properties for private members
		/// </summary>
		public bool UnloadApplication { get { return _unloadApplication; } }
	}
}
