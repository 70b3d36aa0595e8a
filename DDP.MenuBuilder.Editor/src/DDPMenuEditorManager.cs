/*
 * Singleton model of the menu editor. It holds the collection of application wrappers, which also
 * gets the menu bar wrapper from CompleteInit, plus the shared desktop object pool and resource
 * description that wrappers use when they build context menus. Most methods act on the current
 * selection of the applications or menu tree view: activating, deactivating or removing desktop
 * applications, and deleting menu items. AddItemToParent and RemoveItemFromParent change a
 * container's sub items and create or destroy the matching wrapper;
 * RemoveDesktopApplicationMenuEntries uses them to drop the menu entries that refer to an
 * application's actions or action groups. Most failures are rethrown as the editor's own exception
 * types, with the original as the inner exception.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// This class represents the Model.
	/// </summary>
	public class DDPMenuEditorManager
	{
		#region Member fields

		/// <summary>
		/// GetWrapperForReference skips index 0 and casts every later entry to
		/// DDPDesktopApplicationWrapper, so it relies on index 0 being the only entry of another
		/// type.
		/// </summary>
		private readonly WrapperCollection	applicationWrappers = new WrapperCollection();
		/// <summary>
		/// Null until the first CompleteInit call.
		/// </summary>
		private DDPMenubarWrapper			menuBarWrapper;

		/// <summary>
		/// Assigned from outside; it stays null until then, while wrappers read it when they build
		/// context menus.
		/// </summary>
		private DesktopObjectPool			menuEditorDesktopObjectPool;
		private AssemblyResourceDescription	menuEditorAssemblyResourceDescription;

		#endregion Member fields
	

		#region static members

		public static DDPMenuEditorManager GetInstance()
		{
			return _serviceCreationManager.GetServiceInstance();	
		}

		private static readonly ServicesCreationManager<DDPMenuEditorManager> _serviceCreationManager = new ServicesCreationManager<DDPMenuEditorManager>();

		#endregion static members
	

		#region Properties

		public WrapperCollection Wrappers
		{
			get
			{
				return this.applicationWrappers;
			}
		}

		public DesktopObjectPool DesktopObjectPool
		{
			get
			{
				return this.menuEditorDesktopObjectPool;
			}
			set
			{
				this.menuEditorDesktopObjectPool = value;
			}
		}

		public AssemblyResourceDescription AssemblyResourceDescription
		{
			get
			{
				return this.menuEditorAssemblyResourceDescription;
			}
			set
			{
				this.menuEditorAssemblyResourceDescription = value;
			}
		}
 
		#endregion Properties


		#region Public methods

		/// <summary>
		/// Only wrappers whose type is exactly DDPDesktopApplicationWrapper contribute, so the menu
		/// bar is skipped. Two applications with fragments A and B give
		/// "&lt;InvalidOverrides&gt;AB&lt;/InvalidOverrides&gt;", and with no applications the
		/// result is just the empty element pair.
		/// </summary>
		public string GetInvalidOverrideInfo()
		{
			// add invalid override info for MenuEditor
			StringBuilder invalidInfo = new StringBuilder();
			invalidInfo.Append("<InvalidOverrides>");

			// loop through the applications wrappers
			for (int appIndex = 0; appIndex < this.applicationWrappers.Count; appIndex++)
			{
				if (this.applicationWrappers[appIndex].GetType() == typeof(DDPDesktopApplicationWrapper))
				{
					string appInfo = this.applicationWrappers[appIndex].GetInvalidOverrideInfo();
					invalidInfo.Append(appInfo);
				}
			}

			invalidInfo.Append("</InvalidOverrides>");
			return invalidInfo.ToString();
		}

		public void CompleteInit()
		{
			// The null check makes repeated calls harmless: the menu bar wrapper is created under
			// the menu tree view's first node and added to the collection only once.
			if (this.menuBarWrapper == null)
			{
				this.menuBarWrapper = new DDPMenubarWrapper();
				this.menuBarWrapper.Create(DDPMenuEditorUIManager.GetInstance().MenuTreeView.Nodes[0]);
				this.applicationWrappers.Add(this.menuBarWrapper);
			}
		}

		public void ClearDirty()
		{
			for (int appIndex = 0; appIndex < this.applicationWrappers.Count; appIndex++)
			{
				this.applicationWrappers[appIndex].ClearDirty();
			}
		}

		/// <summary>
		/// This method removes a desktop object from its parent.
		/// </summary>
		/// <param name="childWrapper"></param>
		/// <param name="parent"></param>
		public void RemoveItemFromParent(DDPWrapper childWrapper, DesktopObject parent)
		{
			// The order is fixed: the item leaves the parent's SubItems, then the wrapper is
			// destroyed, then it is deleted from its parent wrapper's children by the name read
			// beforehand. IsSubclassOf is false for an exact ActionContainer, so only derived
			// types take the first branch and anything else is cast to ActionSubListItem. Any
			// failure, including an InvalidCastException from that cast, becomes a
			// RemoveItemException.
			try
			{
				ActionGroupItem child = childWrapper.WrappedObject as ActionGroupItem;
				string name = childWrapper.GetName();

				// remove group item from parent
				if (parent.GetType().IsSubclassOf(typeof(ActionContainer)))
				{
					ActionContainer parentContainer = (ActionContainer)parent;
					parentContainer.SubItems.Remove(child);
				}
				else
				{
					ActionSubListItem parentContainer = (ActionSubListItem)parent;
					parentContainer.SubItems.Remove(child);
				}

				// destroy wrapper
				childWrapper.Destroy();

				// remove the child wrapper itself from the parents child wrapper collection
				childWrapper.Parent.ChildWrappers.Delete(name);
			}
			catch (Exception ex)
			{
				throw new RemoveItemException(ex.Message, ex);
			}
		}

		public void ActivateDesktopApplications()
		{
			try
			{
				// Only selected nodes whose wrapper type is exactly DDPDesktopApplicationWrapper
				// are activated. A failure in the middle leaves the earlier activations in place
				// and ends up as an ActivateApplicationException.
				for (int nodeIndex = 0; nodeIndex < DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.SelectedNodes.Count; nodeIndex++)
				{
					DDPWrapper wrapper = ((TreeNode)DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.SelectedNodes[nodeIndex]).Tag as DDPWrapper;
					if (wrapper.GetType() == typeof(DDPDesktopApplicationWrapper))
					{
						wrapper.Activate();
					}
				}

				// Runs once after the loop, so control states reflect every activation.
				DDPMenuEditorUIManager.GetInstance().EnableDisableAdditionalControls();
			}
			catch (Exception ex)
			{
				throw new ActivateApplicationException(ex.Message, ex);
			}
		}

		public void DeactivateDesktopApplications()
		{
			try
			{
				// Mirrors ActivateDesktopApplications: exact type match, earlier deactivations
				// stay in place if a later one fails, and errors become a
				// DeactivateApplicationException.
				for (int nodeIndex = 0; nodeIndex < DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.SelectedNodes.Count; nodeIndex++)
				{
					DDPWrapper wrapper = ((TreeNode)DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.SelectedNodes[nodeIndex]).Tag as DDPWrapper;
					if (wrapper.GetType() == typeof(DDPDesktopApplicationWrapper))
					{
						wrapper.Deactivate();
					}
				}

				DDPMenuEditorUIManager.GetInstance().EnableDisableAdditionalControls();
			}
			catch (Exception ex)
			{
				throw new DeactivateApplicationException(ex.Message, ex);
			}
		}

		public void RemoveDesktopApplications()
		{
			// No try/catch here, so failures reach the caller unwrapped. Each selected application
			// wrapper is destroyed, deleted from the collection and removed from the project's
			// references.
			ArrayList selectedNodes = DDPMenuEditorUIManager.GetInstance().ApplicationsTreeView.SelectedNodes;

			// destroy wrapper
			for (int nodeIndex = 0; nodeIndex < selectedNodes.Count; nodeIndex++)
			{
				DDPDesktopApplicationWrapper wrapper = ((TreeNode)selectedNodes[nodeIndex]).Tag as DDPDesktopApplicationWrapper;
				if (wrapper != null)
				{
					wrapper.Destroy();
				}
				this.applicationWrappers.Delete(wrapper);

				// remove from reference list
				DDPMenuEditorProjectManager.GetInstance().RemoveReference(wrapper);
			}
		}

		/// <summary>
		/// Expects XML with a top-level "Application" element carrying a "Title" attribute. For
		/// example, &lt;Application Title="X"/&gt; returns the first application wrapper whose Name
		/// is "X", or null when there is none.
		/// </summary>
		public DDPDesktopApplicationWrapper GetWrapperForReference(string info)
		{
			XmlDocument applicationDocument = new XmlDocument();
			applicationDocument.LoadXml(info);

			// get application node
			XmlNode applicationNode = applicationDocument.SelectSingleNode("Application");
			string reference = applicationNode.Attributes["Title"].Value;

			// search over all references and compare with the wrapper name
			for (int nodeIndex = 1; nodeIndex < this.applicationWrappers.Count; nodeIndex++)
			{
				if (((DDPDesktopApplicationWrapper)this.applicationWrappers[nodeIndex]).Name == reference)
				{
					return this.applicationWrappers[nodeIndex] as DDPDesktopApplicationWrapper;
				}
			}

			// no menu entry which could be referenced
			return null;
		}

		public void DoDelete()
		{
			try
			{
				// Iterates over a copy of the selection, so changes to the selected-nodes list
				// during removal do not affect the loop.
				foreach (object treeNode in DDPMenuEditorUIManager.GetInstance().MenuTreeView.SelectedNodes.ToArray())
				{
					TreeNode node = treeNode as TreeNode;
					DDPWrapper wrapper = node.Tag as DDPWrapper;
					// The menu bar wrapper is never removed. For any other item, the object two
					// levels above the wrapped item is passed as the parent container.
					if (wrapper.GetType() != typeof(DDPMenubarWrapper))
					{
						DDPMenuEditorManager.GetInstance().RemoveItemFromParent(wrapper, wrapper.WrappedObject.Parent.Parent);
					}
				}
			}
			catch (Exception ex)
			{
				throw new RemoveItemException(ex.Message, ex);
			}
		}

		/// <summary>
		/// This method adds a desktop object to a container.
		/// </summary>
		/// <param name="child"></param>
		/// <param name="parent"></param>
		/// <param name="guid"></param>
		/// <param name="additionalInfo"></param>
		/// <returns>Returns the wrapper</returns>
		public DDPWrapper AddItemToParent(ActionGroupItem child, DesktopObject parent, string guid, object additionalInfo)
		{
			// Each item gets a fresh unique name. ActionGroupSlotItem subclasses take the given
			// guid when it is non-empty. ActionViewItem subclasses always get a new braced GUID
			// and refer to the given guid, or, if it is empty, to the Action in additionalInfo by
			// pool GUID and access path. ActionSubListItem subclasses get a new braced GUID. The
			// wrapper is created only after the item is added, so if creation throws, the item
			// stays in SubItems.
			try
			{
				// we have to give a unique name, to enable the undomanager handling
				child.Name = "DDPMenuEditor_" + Guid.NewGuid();

				// set the guid if given
				if (child.GetType().IsSubclassOf(typeof(ActionGroupSlotItem)) && guid != string.Empty)
				{
					child.GUID = guid;
				}

				// set the guid and references if popup menu 
				if (child.GetType().IsSubclassOf(typeof(ActionViewItem)))
				{
					child.GUID = Guid.NewGuid().ToString("B");
					if (guid != string.Empty)
					{
						((ActionViewItem)child).ActionReference.SetByGUID(guid);
					}
					else if (additionalInfo != null)
					{
						// An additionalInfo that is not an Action gives null here, and the next
						// line then throws, which surfaces as an AddItemException.
						Callalor.DDP.DesktopObjects.Actions.Action addedAction = additionalInfo as Callalor.DDP.DesktopObjects.Actions.Action;
						((ActionViewItem)child).ActionReference.SetByDesktopObjectPoolGUIDAndAccessPath(addedAction.AttachedDesktopObjectPool.GUID, addedAction.AccessPath);
					}
				}

				// set the guid and references if popup menu sublist
				if (child.GetType().IsSubclassOf(typeof(ActionSubListItem)))
				{
					child.GUID = Guid.NewGuid().ToString("B");
				}

				// add group item to parent
				if (parent.GetType().IsSubclassOf(typeof(ActionContainer)))
				{
					ActionContainer parentContainer = (ActionContainer)parent;
					parentContainer.SubItems.Add(child);
				}
				else
				{
					ActionSubListItem parentContainer = (ActionSubListItem)parent;
					parentContainer.SubItems.Add(child);
				}

				// create the wrapper
				DDPWrapper wrapper = DDPWrapperManager.GetInstance().CreateWrapperForType(child, true);

				return wrapper;
			}
			catch (Exception ex)
			{
				throw new AddItemException(ex.Message, ex);
			}
		}

		public void RemoveDesktopApplicationMenuEntries(DDPDesktopApplicationWrapper wrapper)
		{
			// call destroy method for child wrappers
			for (int childIndex = 0; childIndex < wrapper.ChildWrappers.Count; childIndex++)
			{
				DDPWrapper childWrapper = wrapper.ChildWrappers[childIndex];

				// find action wrappers
				for (int elementIndex = 0; elementIndex < childWrapper.ChildWrappers.Count; elementIndex++)
				{
					if (childWrapper.ChildWrappers[elementIndex].GetType().IsSubclassOf(typeof(DDPActionWrapper)))
					{
						// a the same time free the menu definition wrappers
						string actionIdentifier = childWrapper.ChildWrappers[elementIndex].WrappedObject.GUID;
						// The GUID only decides whether to continue; the id actually used joins
						// pool GUID and access path. For example, pool GUID P and path X give
						// "PX", which matches the second comparison in
						// GetMenuDefinitionWrappersForId.
						if (actionIdentifier != string.Empty)
						{
							actionIdentifier = childWrapper.ChildWrappers[elementIndex].WrappedObject.AttachedDesktopObjectPool.GUID + childWrapper.ChildWrappers[elementIndex].WrappedObject.AccessPath;
							this.DestroyWrappers(this.GetMenuDefinitionWrappersForId(actionIdentifier));
						}
					}
					else if (childWrapper.ChildWrappers[elementIndex].GetType() == typeof(DDPActionGroupWrapper))
					{
						// a the same time free the menu definition wrappers
						ActionGroup actionGroup = childWrapper.ChildWrappers[elementIndex].WrappedObject as ActionGroup;
						IDesktopObjectReferenceInfo actionGroupSlotItemReference = actionGroup.ActionGroupSlotItemReference;
						IReferenceByGUIDInfo guidReference = actionGroupSlotItemReference.ReferenceInfo as IReferenceByGUIDInfo;
						string actionIdentifier = string.Empty;
						// A reference that is not by GUID leaves the id empty, so the lookup
						// returns null and DestroyWrappers does nothing.
						if (guidReference != null)
						{
							actionIdentifier = guidReference.GUID;
						}

						this.DestroyWrappers(this.GetMenuDefinitionWrappersForId(actionIdentifier));
					}
				}
			}
		}

		#endregion Public methods


		#region Private methods

		private ArrayList GetMenuDefinitionWrappersForId(string id)
		{
			try
			{
				// Matching uses exact string equality, so case and brace form must agree;
				// ActionViewItem wrappers match on their reference's GUID or on its pool GUID plus
				// access path, and slot item wrappers match on their own GUID.
				if (id == string.Empty)
				{
					return null;
				}

				ArrayList wrappersToDestroy = new ArrayList();

				Hashtable wrappers = DDPWrapperManager.GetInstance().Wrappers;
				foreach (object obj in wrappers)
				{
					DictionaryEntry entry = (DictionaryEntry)obj;
					DDPWrapper wrapper = entry.Key as DDPWrapper;
					DesktopObject wrappedObject = wrapper.WrappedObject;
					if (wrappedObject != null)
					{
						if (wrappedObject.GetType().IsSubclassOf(typeof(ActionViewItem)))
						{
							ActionViewItem menuObject = wrappedObject as ActionViewItem;
							if (menuObject.ActionReference.Reference != null)
							{
								if (menuObject.ActionReference.Reference.GUID == id)
								{
									wrappersToDestroy.Add(wrapper);
								}
								else if (menuObject.ActionReference.Reference.AttachedDesktopObjectPool.GUID + menuObject.ActionReference.Reference.AccessPath == id)
								{
									wrappersToDestroy.Add(wrapper);
								}
							}
						}
						else if (wrappedObject.GetType().IsSubclassOf(typeof(ActionGroupSlotItem)))
						{
							if (wrappedObject.GUID == id)
							{
								wrappersToDestroy.Add(wrapper);
							}
						}
					}
				}

				return wrappersToDestroy;
			}
			catch
			{
				// Any exception during the scan yields null, so callers remove nothing rather than
				// fail.
				return null;
			}
		}

		private void DestroyWrappers(ArrayList wrappersToDestroy)
		{
			if (wrappersToDestroy == null)
			{
				return;
			}

			// Each match goes through RemoveItemFromParent, so the first failure throws a
			// RemoveItemException and leaves the later matches in place.
			for (int index = 0; index < wrappersToDestroy.Count; index++)
			{
				DDPWrapper wrapper = wrappersToDestroy[index] as DDPWrapper;
				this.RemoveItemFromParent(wrapper, wrapper.WrappedObject.Parent.Parent);
			}
		}

		#endregion Private methods
	}
}
