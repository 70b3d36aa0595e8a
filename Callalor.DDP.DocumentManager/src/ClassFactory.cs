/*
 * Creates an instance of a type in the DDP.DocumentManagerExternAccess assembly that implements a
 * named interface, or returns null if no type does.
 */
namespace Callalor.DDP.DocumentManager
{
	using System;
	using System.Reflection;			// required for Assembly and Module
	using System.Windows.Forms;
	
	public class ClassFactory
	{
		public static object CreateObject(string interfaceNameWithoutNamespace)
		{
			Assembly myAssembly = Assembly.Load("DDP.DocumentManagerExternAccess");

			foreach (Module module in myAssembly.GetModules(false))
			{
				foreach (Type t in module.GetTypes())
				{
					// GetInterface matches the interface name, so the first matching type found is
					// the one created.
					if (t.GetInterface(interfaceNameWithoutNamespace) != null)
					{
						// The type needs a public parameterless constructor, otherwise
						// Activator.CreateInstance throws.
						object o = Activator.CreateInstance(t);
						return o;
					}
				}
			}
			
			return null;
		}
	}
}
