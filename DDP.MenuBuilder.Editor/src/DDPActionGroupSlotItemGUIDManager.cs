/*
 * Keeps two upper-cased lists of action group slot item GUIDs: those already placed in the menu
 * (created) and those still offered (available). It also maps palette tree nodes to their
 * identifiers. Registering a GUID as created moves it out of the available list and disables every
 * mapped node with that identifier; unregistering reverses both. As a result each GUID can be
 * placed only once, and its node stays greyed out while it is placed.
 */
using System;
using System.Collections;

using Callalor.DDP.FoundationObjects;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPActionGroupSlotItemGUIDManager
	{
		public static DDPActionGroupSlotItemGUIDManager GetInstance()
		{
			return _serviceCreationManager.GetServiceInstance();
		}

		private readonly ArrayList createdGuids = new ArrayList();
		private readonly ArrayList availableGuids = new ArrayList();
		private readonly Hashtable nodes = new Hashtable();
		private static readonly ServicesCreationManager<DDPActionGroupSlotItemGUIDManager> _serviceCreationManager = new ServicesCreationManager<DDPActionGroupSlotItemGUIDManager>();

		public ArrayList AvailableGUIDs
		{
			get
			{
				return availableGuids;
			}
		}

		public ArrayList CreatedGUIDs
		{
			get
			{
				return createdGuids;
			}
		}

		public void UpdateNode(DDPMenuEditorTreeNode node, string identifier)
		{
			identifier = identifier.ToUpper();

			// Removing first lets an existing node be re-keyed without Hashtable.Add throwing on a
			// duplicate key.
			nodes.Remove(node);
			nodes.Add(node, identifier);
		}

		public void RegisterCreatedGUID(string guidToRegister)
		{
			if(guidToRegister == String.Empty) return;

			// A malformed string makes the Guid constructor throw. Formatting with "B" then gives
			// the braced form, so plain and braced inputs become the same entry.
			Guid g = new Guid(guidToRegister);
			guidToRegister = g.ToString("B");

			guidToRegister = guidToRegister.ToUpper();

			if(!createdGuids.Contains(guidToRegister)) createdGuids.Add(guidToRegister);
			if(availableGuids.Contains(guidToRegister)) availableGuids.Remove(guidToRegister);

			foreach(object entry in nodes)
			{
				DictionaryEntry node = (DictionaryEntry)entry;

				if((string)node.Value == guidToRegister)
				{
					((DDPMenuEditorTreeNode)node.Key).Enabled = false;
				}
			}
		}

		public void UnRegisterCreatedGUID(string guid)
		{
			guid = guid.ToUpper();

			createdGuids.Remove(guid);
			if(!availableGuids.Contains(guid) && guid != String.Empty) availableGuids.Add(guid);

			foreach(object entry in nodes)
			{
				DictionaryEntry node = (DictionaryEntry)entry;
		
				if((string)node.Value == guid)
				{
					((DDPMenuEditorTreeNode)node.Key).Enabled = true;
				}
			}
		}

		public void RegisterAvailableGUID(string guidToRegister)
		{
			Guid g = new Guid(guidToRegister);
			guidToRegister = g.ToString("B");

			guidToRegister = guidToRegister.ToUpper();
			if(!createdGuids.Contains(guidToRegister) && !availableGuids.Contains(guidToRegister)) availableGuids.Add(guidToRegister);
		}

		/// <summary>
		/// This overload only upper-cases, so the identifier matches created GUIDs only if it is
		/// already in braced form. The node starts disabled when its GUID is already created.
		/// </summary>
		public void RegisterAvailableGUID(string guid, DDPMenuEditorTreeNode node)
		{
			guid = guid.ToUpper();
			nodes.Add(node, guid);
			
			if(!createdGuids.Contains(guid) && !availableGuids.Contains(guid)) availableGuids.Add(guid);
			if(createdGuids.Contains(guid)) 
			{
				node.Enabled = false;
			}
		}

		public void UnRegisterAvailableGUID(string guid)
		{
			guid = guid.ToUpper();
			
			if(availableGuids.Contains(guid)) availableGuids.Remove(guid);


			foreach(object entry in nodes)
			{
				DictionaryEntry node = (DictionaryEntry)entry;
		
				if((string)node.Value == guid)
				{
					// Stops right after removing, before the enumerator moves on over the changed
					// table; only the first node with this identifier is dropped.
					nodes.Remove(node.Key);
					break;
				}
			}
		}

		public bool IsCreatedGUID(string guid)
		{	
			guid = guid.ToUpper();
			return createdGuids.Contains(guid);
		}

		public void ClearAll()
		{
			nodes.Clear();
			createdGuids.Clear();
			availableGuids.Clear();
		}
	}
}
