/*
 * Resource manager that adds ResourceAssemblyName, the AssemblyName of the main assembly its
 * resources come from; its constructors only pass their arguments on to ResourceManager.
 */
using System.Reflection;
using System.Resources;
using System;
namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	public class BarResourceManager : ResourceManager
	{
		public BarResourceManager(Type resourceSource) : base(resourceSource)
		{
		}
		
		public BarResourceManager(string baseName, Assembly assembly, Type usingResourceSet) : base(baseName, assembly, usingResourceSet)
		{
		}
		
		public BarResourceManager(string baseName, Assembly assembly) : base(baseName, assembly)
		{
		}

		public AssemblyName ResourceAssemblyName
		{
			get
			{
				return this.MainAssembly.GetName();
			}
		}
	}
}
