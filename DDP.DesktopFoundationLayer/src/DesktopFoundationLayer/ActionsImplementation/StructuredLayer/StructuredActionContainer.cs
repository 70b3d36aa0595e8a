/*
 * Holds the persistable mirror of one action container: an ordered tree of StructuredItem nodes
 * plus a key-to-item table. Items at any depth register into that table through their parent
 * chain. ConnectToAPILayer attaches the live ActionContainer and DisconnectFromAPILayer releases
 * it. A registered custom data provider is read back into CustomData on refresh or disconnect, so
 * the bytes outlive the live object.
 */
using System.Text;
using System.Collections.Generic;

using Callalor.DDP.BarImplementation;
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
	public class StructuredActionContainer : StructuredItemParent
	{
		#region Static Regions

		public static readonly string CustomToolbarID = "CustomToolbar";

		#endregion // Static Regions

		#region Fields

		private ActionContainer				_actionContainer;
		private byte[]						_customData		= null;
		private ICustomDataProvider			_customDataProvider = null;
		private readonly string				_key;
		/// <summary>
		/// Stays true for the key-only constructors used when loading; only the container
		/// constructor clears it, for context menus and tool window toolbars.
		/// </summary>
		private readonly bool				_needsPersist	= true;
		/// <summary>
		/// Maps every item key in the tree, at any depth, to its node; Dictionary.Add throws on a
		/// duplicate, so keys must be unique within one container.
		/// </summary>
		private Dictionary<string, StructuredItem> _lookUpTable		= new Dictionary<string, StructuredItem>(200);

		#endregion // Fields

		#region Constructors

		public StructuredActionContainer(string key, byte[] customData)
		{
			_key = key;
			_customData = customData;
		}

		public StructuredActionContainer(string key)
		{
			_key = key;
		}

		public StructuredActionContainer(ActionContainer container)
		{
			_actionContainer = container;
			_key = ActionImplKeyGenerator.GetKeyForDesktopObject(container);
			if (container is ContextMenu ||
				container is ToolWindowToolbar)
			{
				_needsPersist = false;
			}
		}

		#endregion // Constructors

		#region Properties

		public ActionContainer ActionContainer
		{
			get { return _actionContainer; }
		}

		public byte[] CustomData
		{
			get { return _customData; }
		}

		public string Key
		{
			get { return _key; }
		}

		public bool NeedsPersist
		{
			get { return _needsPersist; }
		}

		#endregion // Properties

		#region Methods

		public void ConnectToAPILayer(ActionContainer container)
		{
			_actionContainer = container;
			// A provider tied to an earlier live container is dropped, so a new one must be
			// registered after connecting for custom data to be refreshed again.
			_customDataProvider = null;
		}

		public void DisconnectFromAPILayer()
		{
			_actionContainer = null;
			if (_customDataProvider != null)
			{
				// Snapshot the provider's data before forgetting it; without a provider the
				// previously stored CustomData is kept.
				_customData = _customDataProvider.GetCustomData();
				_customDataProvider = null;
			}
		}

		public void RefreshCustomData()
		{
			if (_customDataProvider != null)
			{
				_customData = _customDataProvider.GetCustomData();
			}
		}

		public void RegisterLookupItem(string key, StructuredItem structuredItem)
		{
			_lookUpTable.Add(key, structuredItem);
		}

		public void UnregisterLookupItem(string key)
		{
			_lookUpTable.Remove(key);
		}

		public bool HasLookupItem(string key)
		{
			return _lookUpTable.ContainsKey(key);
		}

		public StructuredItem GetLookupItem(string key)
		{
			// Throws KeyNotFoundException for an unknown key; check HasLookupItem first.
			return _lookUpTable[key];
		}

		public void RegisterCustomDataProvider(ICustomDataProvider provider)
		{
			_customDataProvider = provider;
		}

		#endregion // Methods

		#region Helper Methods

		/// <summary>
		/// Indents two spaces per level, so a level-2 item gets four spaces; an item with NoPersist
		/// set is skipped together with its whole subtree.
		/// </summary>
		private static void TraceStructure(int level, IEnumerable<StructuredItem> subItems, StringBuilder sb)
		{
			foreach (StructuredItem item in subItems)
			{
				if (item.NoPersist == false)
				{
					for (int i = 0; i < level * 2; i++)
						sb.Append(" ");

					sb.AppendLine(item.ToString());

					TraceStructure(level + 1, item.SubItems, sb);
				}
			}
		}

		public string TraceStructure()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("");
			sb.AppendLine(this.GetType().ToString());
			sb.AppendLine(_key);
			sb.AppendLine("===============================");

			foreach (StructuredItem item in _subItems)
			{
				if (item.NoPersist == false)
				{
					sb.AppendLine(item.ToString());

					TraceStructure(1, item.SubItems, sb);
				}
			}
			return sb.ToString();
		}

		#endregion // Helper Methods

		public StructuredActionContainer CreateCopy()
		{
			// MemberwiseClone shares the custom data array and live container reference; only the
			// item list and lookup table are replaced, so copied items register into the copy
			// rather than into this container.
			StructuredActionContainer container = (StructuredActionContainer)MemberwiseClone();
			container._subItems = new StructuredItemList();
			container._lookUpTable = new Dictionary<string, StructuredItem>();

			foreach (StructuredItem structuredItem in this.SubItems)
			{
				container.SubItems.AddLast(structuredItem.CreateCopy(container));
			}

			return container;
		}
	}
}
