/*
 * Keeps loaded desktop applications in a hashtable keyed by the application object each loader
 * created, mapping that object back to its loader. Callers add loaders, look them up or remove
 * them by application object, ask whether an application of a given assembly and type is present,
 * and enumerate the loaders.
 */
using System.Collections;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Callalor.DDP.BaseUtils;
using Callalor.DDP.Logging.EventSchema;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Performance;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.ConfigurationManagement;
using Callalor.DDP.XmlDoc;

using Callalor.DDP.DesktopServices.DesktopApplicationManager;

namespace Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation
{
	/// <summary>
	/// just a collection of desktop applications
	/// </summary>
	public class DFLDesktopApplicationCollection: IEnumerable
	{
		/// <summary>
		/// collection
		/// </summary>
		readonly Hashtable objectTable;

		/// <summary>
		/// constructor
		/// </summary>
		public DFLDesktopApplicationCollection()
		{
			this.objectTable = new Hashtable();
		}
        
		public void Add(DFLDesktopApplicationLoader desktopApplication)
		{
			// Hashtable.Add throws on a null key and on a key that is already present. A loader
			// must therefore hold a created application, and the same object cannot be added
			// twice.
			objectTable.Add(desktopApplication.Application, desktopApplication);
		}

		/// <summary>
		/// returns the desktop application loader of the object
		/// </summary>
		/// <param name="desktopApplication"></param>
		/// <returns></returns>
		public DFLDesktopApplicationLoader Get(object desktopApplication)
		{
			// Yields null when the object is not a key, because the Hashtable indexer returns null
			// for missing keys.
			return this.objectTable[desktopApplication] as DFLDesktopApplicationLoader;
		}

		/// <summary>
		/// clear collection
		/// </summary>
		public void Clear()
		{
			this.objectTable.Clear();
		}

		/// <summary>
		/// remove specific desktop application
		/// </summary>
		/// <param name="desktopApplication"></param>
		public void Remove(object desktopApplication)
		{
			this.objectTable.Remove(desktopApplication);
		}

		public IApplicationList GetApplicationList()
		{
			var list = new DFLApplicationList();
			// The list follows the hashtable's bucket order, not insertion order.
			foreach (DFLDesktopApplicationLoader desktopApplicationLoader in this.objectTable.Values)
			{
				list.Add(desktopApplicationLoader.Application);
			}
			return list;
		}

		public DFLDesktopApplicationLoader GetFirstApplicationLoaderInList()
		{
			// Returns whichever loader the hashtable enumerates first, which need not be the
			// earliest added, or null when the collection is empty.
			foreach (DFLDesktopApplicationLoader desktopApplicationLoader in this.objectTable.Values)
			{
				return desktopApplicationLoader;
			}
			return null;
		}


		public bool Contains(string assembly, string type)
		{
			// Null or empty names match nothing.
			if (string.IsNullOrEmpty(assembly) || string.IsNullOrEmpty(type))
			{
				return false;
			}

			foreach (DFLDesktopApplicationLoader desktopApplicationLoader in this.objectTable.Values)
			{
				object myObject = desktopApplicationLoader.Application;
				var myAssemblyName = Assembly.GetAssembly(myObject.GetType()).GetName().Name;
				var myType = myObject.GetType().FullName;
				// Both comparisons ignore case and use the assembly's simple name. For example,
				// "myapp" with "ns.app" matches an object of type Ns.App from assembly MyApp.
				if (string.Compare(myType, type, true) == 0 && string.Compare(myAssemblyName, assembly, true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			// Enumerates the loaders, not the application objects.
			return this.objectTable.Values.GetEnumerator();
		}
	}
}
