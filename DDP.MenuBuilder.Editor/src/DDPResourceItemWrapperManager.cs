/*
 * Keeps one shared registry of ResourceItemWrapper objects, each mapped to the ResourceItem it
 * wrapped when registered, so that several wrappers over the same item can be found and kept
 * alike. GetInstance hands out the single instance from a static creation manager. Wrappers are
 * added and removed by reference, GetWrappersForResourceItem scans the table for one item, and the
 * two update methods copy or reapply override values.
 */
using System.Collections;
using System.Drawing.Design;
using System.Windows.Forms;

using Callalor.DDP.FoundationObjects;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DDPMenuEditor
{
	#region DDPResourceItemWrapperManager
	/// <summary>
	/// Summary description for DDPResourceItemWrapperManager.
	/// </summary>
	public class DDPResourceItemWrapperManager
	{

		#region Class Private Member Variables

		/// <summary>
		/// Keys are wrappers and values are the item read at registration; a later change of a
		/// wrapper's ResourceItem is not reflected here.
		/// </summary>
		private readonly Hashtable resourceItemWrappers = new Hashtable();

		private static readonly ServicesCreationManager<DDPResourceItemWrapperManager> _serviceCreationManager =
			new ServicesCreationManager<DDPResourceItemWrapperManager>();
		#endregion


		#region Class Public Methods

		public static DDPResourceItemWrapperManager GetInstance()
		{
			return _serviceCreationManager.GetServiceInstance();
		}

		/// <summary>
		/// Hashtable.Add throws ArgumentException if the same wrapper is registered twice.
		/// </summary>
		public void RegisterResourceItemWrapper(ResourceItemWrapper wrapper)
		{
			// Hashtable contains ResourceItemWrapper -> ResourceItem 
			resourceItemWrappers.Add(wrapper, wrapper.ResourceItem);
		}

		/// <summary>
		/// Removing a wrapper that was never registered does nothing.
		/// </summary>
		public void UnRegisterResourceItemWrapper(ResourceItemWrapper wrapper)
		{            
			resourceItemWrappers.Remove(wrapper);
		}

		/// <summary>
		/// Copies the override values into the first other wrapper the table enumeration yields and
		/// then stops; with only one wrapper for the item nothing changes.
		/// </summary>
		public void UpdateRelatedWrappers(ResourceItemWrapper wrapper)
		{
			ArrayList itemWrappers = GetWrappersForResourceItem(wrapper.ResourceItem);
			for (int i=0; i < itemWrappers.Count; i++)
			{
				if (itemWrappers[i] != wrapper)
				{
					ResourceItemWrapper itemWrapper = itemWrappers[i] as ResourceItemWrapper;
					itemWrapper.Token=wrapper.Token;
					itemWrapper.AssemblyName=wrapper.AssemblyName;
					itemWrapper.BaseName=wrapper.BaseName;
					itemWrapper.ConstantIcon=wrapper.ConstantIcon;
					itemWrapper.ConstantImage=wrapper.ConstantImage;
					itemWrapper.ConstantText=wrapper.ConstantText;
					itemWrapper.HasOverrideError = wrapper.HasOverrideError;
					break;
				}
			}
		}

		/// <summary>
		/// Applies the overrides of every wrapper that has one to its item again, so that the entries
		/// made after the wrappers (the menu of a loaded project) show them too.
		/// </summary>
		public void UpdateOverriddenWrappers()
		{
			foreach (ResourceItemWrapper wrapper in resourceItemWrappers.Keys)
			{
				if (wrapper.Overridden)
				{
					wrapper.UpdateResourceItem();
				}
			}
		}

		public ArrayList GetWrappersForResourceItem(ResourceItem item)
		{
			ArrayList itemWrappers = new ArrayList();
			foreach (DictionaryEntry wrapperEntry in resourceItemWrappers)
			{
				// Value is typed object, so this is a reference comparison: only the very same
				// item instance matches.
				if ( wrapperEntry.Value == item)
				{
					itemWrappers.Add(wrapperEntry.Key);
				}
			}
			return itemWrappers;
		}
		#endregion
	}
	#endregion //DDPResourceItemWrapperManager
}
