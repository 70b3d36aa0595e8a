/*
 * Represents one node of the structured layer: a key-identified entry that may be bound to a live
 * ActionGroupItem and carries end-user flags, custom data and child nodes. Whenever a node gains a
 * parent, it and its subtree register their keys in the owning StructuredActionContainer, found by
 * walking the parent chain. Removal unregisters them the same way, so the parent link must still
 * be set while unregistering. Binding to a live item recomputes NoPersist, and unbinding snapshots
 * custom data and may delete the node.
 */
using System;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.BarImplementation;

using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
	public class StructuredItem : StructuredItemParent
	{
		#region Fields

		private bool				_createdByEndUser;
		private byte[]				_customData		= null;
		private ICustomDataProvider	_customDataProvider = null;
		private ActionGroupItem		_groupItem;
		private readonly string		_key;
		private bool				_movedByEndUser;
		private StructuredItemParent _parent;
		private bool				_noPersist	= false;

		#endregion // Fields

		#region Constructors

		public StructuredItem(string key, StructuredItemParent parent, bool createdByEndUser, byte[] customData)
		{
			_key				= key;
			_createdByEndUser	= createdByEndUser;
			_parent				= parent;
			_customData			= customData;
			// Registration happens at construction, so a parent chain that reaches a container
			// must already be in place; with a null parent nothing is registered.
			this.AddToLookupTable();
		}

		public StructuredItem(ActionGroupItem groupItem, StructuredItemParent parent)
		{
			_groupItem = groupItem;

			if (typeof(CustomizedGroupItem).IsInstanceOfType(groupItem))
			{
				_key				= ((CustomizedGroupItem)groupItem).ActionKey;
				_createdByEndUser	= true;
			}
			else if(typeof(CustomizedSublistItem).IsInstanceOfType(groupItem))
			{
				// A fresh GUID in braces is appended, so two sublists with the same SublistKey
				// still get distinct keys in the lookup table.
				_key				= ((CustomizedSublistItem)groupItem).SublistKey + Guid.NewGuid().ToString("B");
				_createdByEndUser	= true;
			}
			else
			{
				_key				= ActionImplKeyGenerator.GetKeyForDesktopObject(groupItem);
				_createdByEndUser	= false;
			}

			_parent	= parent;
			this.AddToLookupTable();
			EvaluateNoPersist();
		}

		#endregion // Constructors

		#region Overrides

		public override string ToString()
		{
			string result;

			// Unbound nodes print just the key; IsSubclassOf is false for the exact base type, so
			// only derived group item types reach the labelled branches.
			if (_groupItem == null)
				result = _key;
			else if (_groupItem.GetType().IsSubclassOf(typeof(ActionViewItem)))
			{
				if (((ActionViewItem)_groupItem).ActionReference.Reference == null)
					result = "ActionViewItem (invalid reference) -- " + _key;
				else
					result = String.Format("{0} -- {1}", ((ActionViewItem)_groupItem).ActionReference.Reference.Text.Text, _key);
			}
			else if (_groupItem.GetType().IsSubclassOf(typeof(ActionSubListItem)))
			{
				result = String.Format("{0} -- {1}", ((ActionSubListItem)_groupItem).Text.Text, _key);
			}
			else if (_groupItem.GetType().IsSubclassOf(typeof(ActionGroupSlotItem)))
			{
				result = "@ " + _key;
			}
			else
			{
				result = base.ToString();
			}

			return result;
		}

		#endregion // Overrides

		#region Properties

		public bool CreatedByEndUser
		{
			get { return _createdByEndUser; }
		}

		public byte[] CustomData
		{
			get { return _customData; }
		}

		public ActionGroupItem GroupItem
		{
			get { return _groupItem; }
		}

		public bool IsActionGroupSlotItem
		{
			get { return (_groupItem != null) && (_groupItem.GetType().IsSubclassOf(typeof(ActionGroupSlotItem)));}
		}
		
		public bool IsActionSeparatorItem
		{
			get { return (_groupItem != null) && (_groupItem.GetType().IsSubclassOf(typeof(ActionSeparatorItem))); }
		}

		public bool IsActionSubListItem
		{
			get 
			{
				return (_groupItem != null) &&
					((_groupItem.GetType().IsSubclassOf(typeof(ActionSubListItem))) ||
					(_groupItem is CustomizedSublistItem)); 
			}
		}

		public bool IsCommandAction
		{
			get { return CheckActionType<CommandAction>(); }
		}

		/// <summary>
		/// Indicates, whether this structured item is connected to the api layer.
		/// </summary>
		public bool IsConnectedToAPILayer
		{
			get
			{
				// An end-user action item counts as connected only when its action resolves, while
				// an end-user sublist always does.
				if (_createdByEndUser && typeof(CustomizedGroupItem).IsInstanceOfType(_groupItem))
					return ((CustomizedGroupItem)_groupItem).GetAction<Action>() != null; 
				else if (_createdByEndUser && typeof(CustomizedSublistItem).IsInstanceOfType(_groupItem))
					return true;
				else
					return _groupItem != null;
			}
		}

		public bool IsDynamicSubListAction
		{
			get { return CheckActionType<DynamicSubListAction>(); }
		}

		public bool IsEnterTextAction
		{
			get { return CheckActionType<EnterTextAction>(); }
		}

		public bool IsHostControlAction
		{
			get { return CheckActionType<HostControlAction>(); }
		}

		public bool IsSelectFromListAction
		{
			get { return CheckActionType<SelectFromListAction>(); }
		}

		public bool IsToggleStateAction
		{
			get { return CheckActionType<ToggleStateAction>(); }
		}

		public string Key
		{
			get { return _key; }
		}

		public bool MovedByEndUser
		{
			get { return _movedByEndUser; }
			set { _movedByEndUser = value; }
		}

		public bool NoPersist
		{
			get { return _noPersist; }
			set { _noPersist = value; }
		}

		public StructuredItemParent Parent
		{
			get { return _parent; }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Evaluates and sets the NoPersist flag, depending on isCustomizable and name provided flags.
		/// </summary>
		private void EvaluateNoPersist()
		{
			// Recomputed from scratch on each call, so reconnecting to a different group item can
			// clear an earlier exclusion.
			_noPersist = false;

			//Return if persistence is disabled.
			if (!ActionImplSettings.SupportPersistence)
			{
				_noPersist = true;
				return;
			}

			//If we are an end user item, do not compute no persist.
			if (GroupItem == null || CreatedByEndUser)
				return;

			//If our group item does not provide a name, exclude from persistence.
			IDesktopObjectInternal groupItem = GroupItem;
			if (groupItem != null && !groupItem.NameProvided)
			{
				_noPersist = true;
				return;
			}

			//If wee have an referenced action and that action is not customizable, exclude from persistence.
			Action referencedAction = this.GetReferencedAction<Action>();
			if (referencedAction != null && !referencedAction.IsCustomizable)
			{
				_noPersist = true;
				return;
			}

			//If anything in the parent hierarchy is not customizable or does not provide a name, exclude from persistence.
			DesktopObject parent = GroupItem.Parent;
			while (parent != null)
			{
				if (!((IDesktopObjectInternal)parent).NameProvided)
				{
					_noPersist = true;
					return;
				}

				if (parent is ActionGroupSlotItem)
				{
					// A non-customizable slot ancestor excludes the item: its contents are supplied by
					// the slot each time rather than restored from the layout.
					if (!((ActionGroupSlotItem)parent).IsCustomizable)
					{
						_noPersist = true;
						return;
					}
				}

				// Walking up from an action group continues at the slot item that hosts it, so
				// slot ancestors are checked too; a null slot reference ends the walk.
				if (parent is ActionGroup)
					parent = ((ActionGroup)parent).ActionGroupSlotItemReference.ActionGroupSlotItem;
				else
					parent = parent.Parent;
			}
		}


		private void AddToLookupTable()
		{
			// Recursing into existing children matters when an already built subtree is reparented
			// into a container.
			StructuredActionContainer parent = GetContainer();
			if (parent != null)
			{
				parent.RegisterLookupItem(_key, this);

				if (_subItems != null)
				{
					foreach (StructuredItem item in _subItems)
						item.AddToLookupTable();
				}
			}
		}

		private StructuredActionContainer GetContainer()
		{
			StructuredItemParent tmpParent = _parent;
			// Climbs through item parents to the first non-item ancestor, which must be a
			// StructuredActionContainer or the cast throws; a chain ending in null, as for deleted
			// items, yields no container.
			while (tmpParent is StructuredItem)
				tmpParent = ((StructuredItem)tmpParent).Parent;

			if (tmpParent == null)
				return null;

			return (StructuredActionContainer)tmpParent;
		}

		/// <summary>
		/// Removes myself and all my children from the internal lookup table.
		/// </summary>
		private void RemoveFromLookupTable()
		{
			StructuredActionContainer parent = GetContainer();
			if (parent != null)
			{
				parent.UnregisterLookupItem(_key);

				if (_subItems != null)
				{
					foreach (StructuredItem item in _subItems)
						item.RemoveFromLookupTable();
				}
			}
		}

		private bool CheckActionType<T>()
		{
			if (_groupItem == null)
				return false;

			Action tmpAction = null;
			if (_groupItem.GetType().IsSubclassOf(typeof(ActionViewItem)))
				tmpAction = ((ActionViewItem)_groupItem).ActionReference.Reference;
			else if (_groupItem is CustomizedGroupItem)
				tmpAction = ((CustomizedGroupItem)_groupItem).GetAction<Action>();

			// Matches only actions whose type derives from T, since IsSubclassOf is false for T
			// itself; GetReferencedAction's as cast also accepts T exactly.
			if (tmpAction != null && tmpAction.GetType().IsSubclassOf(typeof(T)))
				return true;

			return false;
		}

		public StructuredItem Clone(bool setCreatedByEndUser)
		{
			// Shallow copy: it shares parent, children list and custom data with this node and is
			// not registered in any lookup table.
			StructuredItem clone = (StructuredItem)MemberwiseClone();
			clone._createdByEndUser = setCreatedByEndUser;

			return clone;
		}

		public void ConnectToAPILayer(ActionGroupItem groupItem)
		{
			_groupItem = groupItem;
			EvaluateNoPersist();
		}

		public StructuredItem CreateCopy(StructuredItemParent newParent)
		{
			StructuredItem copy = (StructuredItem)MemberwiseClone();
			// Clearing the parent first keeps SetParent from detaching the original from its list;
			// SetParent then registers the copy in the new container's table, and each child copy
			// registers itself the same way.
			copy._parent = null;
			copy._subItems = new StructuredItemList();
			copy.SetParent(newParent);

			foreach (StructuredItem structuredItem in this.SubItems)
			{
				copy.SubItems.AddLast(structuredItem.CreateCopy(copy));
			}

			return copy;
		}

		public void DisconnectFromAPILayer()
		{
			// Custom data is captured while the provider is still attached.
			RefreshCustomData();
			_groupItem			= null;
			_customDataProvider	= null;

			// An item excluded from persistence is handed to a StructuredLayerRemover on the
			// singleton root for deletion once its live item is gone.
			if (_noPersist)
			{
				StructuredLayerRemover remover = new StructuredLayerRemover(StructuredLayerRoot.GetInstance());
				remover.DeleteItem(this, false);
			}
		}

		public T GetReferencedAction<T>() where T : Action
		{
			if (_groupItem == null)
				return null;

			Action tmpAction = null;

			if (_groupItem.GetType().IsSubclassOf(typeof(ActionViewItem)))
				tmpAction = ((ActionViewItem)_groupItem).ActionReference.Reference;
			else if (_groupItem is CustomizedGroupItem)
				tmpAction = ((CustomizedGroupItem)_groupItem).GetAction<Action>();

			return tmpAction as T;
		}

		public void RefreshCustomData()
		{
			if (_customDataProvider != null)
			{
				_customData = _customDataProvider.GetCustomData();
			}
		}

		private void RemoveFromParent()
		{
			if (_parent != null)
			{
				// Must run before _parent is cleared, because unregistering locates the container
				// through the parent chain.
				RemoveFromLookupTable();
				_parent.SubItems.Remove(this);
				_parent = null;
			}
		}

		public void RegisterCustomDataProvider(ICustomDataProvider provider)
		{
			_customDataProvider = provider;
		}

		/// <summary>
		/// Detaches from the old parent's list and table, then registers under the new parent, but
		/// does not add this node to the new parent's SubItems; callers add it themselves. Passing
		/// null only detaches.
		/// </summary>
		public void SetParent(StructuredItemParent parent)
		{
			RemoveFromParent();
			_parent	= parent;
			this.AddToLookupTable();
		}

		#endregion // Methods
	}
}
