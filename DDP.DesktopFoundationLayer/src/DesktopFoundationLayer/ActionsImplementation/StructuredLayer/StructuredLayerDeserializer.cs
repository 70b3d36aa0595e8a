/*
 * Reads a binary bar layout file into a new StructuredLayerRoot. The file holds a four-Int32
 * version, a container count with that many containers, then a deleted-item count with those
 * items. Each container is a key string, data length, data bytes and item count. Each item is a
 * key, created and moved flags, data length, data bytes and child count, with children nested
 * recursively.
 */
using System;
using System.IO;

using Callalor.DDP.BarImplementation.APILayer;


namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
	public class StructuredLayerDeserializer
	{
		#region Methods

		public StructuredLayerRoot Deserialize(string filename)
		{
			StructuredLayerRoot retVal = new StructuredLayerRoot();

			//Check the input for plausibility.
			if (string.IsNullOrEmpty(filename) || (!File.Exists(filename)))
				throw new ArgumentException("The given bar layout file cannot be opened for deserialization.", filename);

			using (FileStream fileStream = new FileStream(filename, FileMode.Open))
			using (BinaryReader reader = new BinaryReader(fileStream))
			{
				//Read serialized data version.
				ReadStructureVersion(reader);

				//Read containers. File structure is as a set of containers in sequence.
				int count = reader.ReadInt32();

				for (int i = 0; i < count; i++)
				{
					StructuredActionContainer container = ReadContainer(reader);
					retVal.ActionContainers.Add(container.Key, container);
				}

				//Read deleted items
				count = reader.ReadInt32();

				for (int i = 0; i < count; i++)
				{
					// Deleted items get a null parent, so neither they nor their children are
					// registered in any container lookup table.
					StructuredItem structuredItem = ReadGroupItem(reader, null);
					retVal.DeletedItems.Add(structuredItem.Key, structuredItem);
				}
			}

			return retVal;
		}

		private static Version ReadStructureVersion(BinaryReader reader)
		{
			Version retVal = new Version(
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32());

			return retVal;
		}

		private static StructuredActionContainer ReadContainer(BinaryReader reader)
		{
			string	key			= reader.ReadString();
			int		datalen		= reader.ReadInt32();
			byte[]	customData	= null;

			// A length of zero or less leaves the custom data null.
			if (datalen > 0)
				customData = reader.ReadBytes(datalen);

			// The container is built before its items so that each item, created with it as
			// parent, registers its key in its lookup table.
			StructuredActionContainer retVal = new StructuredActionContainer(key, customData);

			//Retrieved serialized items.
			int count = reader.ReadInt32();

			for (int i = 0; i < count; i++)
			{
				StructuredItem structuredItem = ReadGroupItem(reader, retVal);
				retVal.SubItems.AddLast(structuredItem);
			}

			return retVal;
		}

		private static StructuredItem ReadGroupItem(BinaryReader reader, StructuredItemParent parent)
		{
			string	key				= reader.ReadString();
			bool	createdByUser	= reader.ReadBoolean();
			bool	movedByUser		= reader.ReadBoolean();
			int		datalen			= reader.ReadInt32();
			byte[]	customData		= null;

			if (datalen > 0)
				customData = reader.ReadBytes(datalen);

			StructuredItem retVal = new StructuredItem(key, parent, createdByUser, customData);
			retVal.MovedByEndUser = movedByUser;

			//Read children
			int count = reader.ReadInt32();

			for (int i = 0; i < count; i++)
			{
				StructuredItem subItem = ReadGroupItem(reader, retVal);
				retVal.SubItems.AddLast(subItem);
			}

			return retVal;
		}

		#endregion // Methods
	}
}
