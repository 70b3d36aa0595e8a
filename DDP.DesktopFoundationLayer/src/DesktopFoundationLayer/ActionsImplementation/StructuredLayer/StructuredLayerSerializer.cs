/*
 * Writes the structured layer to a binary file in a fixed order that a reader must follow. The
 * version comes first as four ints, then a count of containers that need persisting followed by
 * each one, then a count of persistable deleted items followed by each. Containers and items are
 * written recursively as their key, then their custom data as its Length followed by the data,
 * then a child count followed by the children; items also carry their two end-user flags. Items
 * marked NoPersist are left out together with their whole subtree, and each count is computed to
 * match.
 */
using System;
using System.IO;
using Callalor.DDP.BarImplementation;

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
    public class StructuredLayerSerializer
    {
        private readonly Version _version;

        public StructuredLayerSerializer()
        {
            _version = new Version(1, 0, 0, 0);
        }

        public void Serialize(string filename, StructuredLayerRoot containers)
        {
            // CreateNew fails when the file exists, so an existing file is opened with Truncate
            // instead, which discards its old contents.
            FileMode mode = FileMode.CreateNew;

            if (File.Exists(filename))
            {
                mode = FileMode.Truncate;
            }

            using (FileStream stream = new FileStream(filename, mode))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    // Debugging
                    StreamWriter debugWriter = null;

                    WriteStructureVersion(writer);

                    #region Write action containers

                    // Containers are counted first because the count must come before them in the
                    // stream. The second loop must use the same NeedsPersist test, or a reader
                    // would go out of step.
                    int count = 0;

                    foreach (StructuredActionContainer container in containers.ActionContainers.Values)
                    {
                        if (container.NeedsPersist)
                        {
                            count++;
                        }
                    }

                    // Persist only the containers that need to be persisted
                    writer.Write(count);

                    foreach (StructuredActionContainer container in containers.ActionContainers.Values)
                    {
                        if( container.NeedsPersist)
                        {
                            WriteActionContainer(container, writer, debugWriter);
                        }
                    }

                    #endregion Write action containers
                    #region Write deleited items

                    count = 0;

                    // Counts only items without NoPersist. WriteGroupItem skips the rest itself,
                    // so every item is passed to it below.
                    foreach (StructuredItem item in containers.DeletedItems.Values)
                    {
                        if (item.NoPersist == false)
                            count++;
                    }          

                    writer.Write(count);

                    foreach (StructuredItem item in containers.DeletedItems.Values)
                    {
                        WriteGroupItem(item, writer);
                    }

                    #endregion Write deleited items
                    #region Debug Deleted Items

                    if (debugWriter != null)
                    {
                        debugWriter.WriteLine("");
                        debugWriter.WriteLine("DELETED ITEMS ({0})", containers.DeletedItems.Count);
                        debugWriter.WriteLine("=====================================================");
                        foreach (StructuredItem item in containers.DeletedItems.Values)
                        {
                            debugWriter.WriteLine(item.ToString());
                        }
                    }

                    #endregion Debug Deleted Items

                    if (debugWriter != null)
                        debugWriter.Close();
                }
            }
        }

        private void WriteActionContainer(StructuredActionContainer container, BinaryWriter writer, StreamWriter debugWriter)
        {
            writer.Write(container.Key);

            container.RefreshCustomData();
            if (container.CustomData == null)
            {
                // A null CustomData is written as length 0, so a reader cannot tell it apart from
                // empty data.
                writer.Write(0);
            }
            else
            {
                writer.Write(container.CustomData.Length);
                writer.Write(container.CustomData);
            }

            // Example: with three sub-items, one of them marked NoPersist, this writes 2, and
            // WriteGroupItem then writes records for the other two only.
            int count = 0;

            foreach (StructuredItem item in container.SubItems)
            {
                if (item.NoPersist == false)
                    count++;
            }          
            
            writer.Write(count);

            foreach (StructuredItem subItem in container.SubItems)
            {
                WriteGroupItem(subItem, writer);
            }

            if (debugWriter != null)
                debugWriter.WriteLine(container.TraceStructure());
        }

        private void WriteGroupItem(StructuredItem groupItem, BinaryWriter writer)
        {
            // Returning here also drops the item's children, which matches the parent's count that
            // left this item out.
            if (groupItem.NoPersist)
                return;

            writer.Write(groupItem.Key);
            writer.Write(groupItem.CreatedByEndUser);
            writer.Write(groupItem.MovedByEndUser);

            // The custom data is refreshed just before it is read, so what is written reflects the
            // item's current state.
            groupItem.RefreshCustomData();
            if (groupItem.CustomData == null)
            {
                writer.Write(0);
            }
            else
            {
                writer.Write(groupItem.CustomData.Length);
                writer.Write(groupItem.CustomData);
            }

            int count = 0;
            foreach (StructuredItem item in groupItem.SubItems )
            {
                if( item.NoPersist == false)
                    count++;
            }

            writer.Write(count);

            foreach (StructuredItem childItem in groupItem.SubItems)
            {
                WriteGroupItem(childItem, writer);
            }
        }

        /// <summary>
        /// With the constructor's Version(1, 0, 0, 0), this writes the ints 1, 0, 0, 0 before
        /// everything else.
        /// </summary>
        private void WriteStructureVersion(BinaryWriter writer)
        {
            writer.Write(_version.Major);
            writer.Write(_version.Minor);
            writer.Write(_version.Build);
            writer.Write(_version.Revision);
        }
    }
}
