/*
 * Saves a FrameProject into a project record and its DTM and topology tables, and builds the
 * project back from them. Save locks each record before writing it. It writes the project XML,
 * then brings the DTM table and then the topology table in line with the project's current items
 * and nodes: ids no longer present are unlocked and removed, and the rest are reused or added,
 * then rewritten. Load reads the project data and attributes first, then every DTM record so that
 * all items exist, and only then the topology records, each of which must name a loaded DTM. All
 * engineering XML passes through Write and Read, which use one named root element and check that
 * root on the way back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Exceptions;

namespace MelmeNix.Runtime.Project
{
    /// <summary>
    /// Writes a project to the records of a DB adapter and reads it back. The engineering data of
    /// each record is an XML document: the project's root nodes, a DTM's tag, device type and data
    /// set, a node's parents (with channels) and children.
    /// </summary>
    internal static class ProjectStore
    {
        /// <summary>
        /// Written to the Project root's version attribute. Load rejects data whose version
        /// attribute is present and different; data with no version attribute is accepted.
        /// </summary>
        private const string FormatVersion = "1";

        /// <summary>
        /// Every record this call locks is added to locked. The finally block runs even when a step
        /// throws, so locks taken before a failure are released only when releaseLocks is set. With
        /// releaseLocks false they stay held after the save returns.
        /// </summary>
        public static void Save (FrameProject project, IProjectRecord2 record, UserInformation user, bool releaseLocks)
        {
            var locked = new List<IDBRecord2> ();
            try
            {
                // The project record is locked before anything is written, so a record held by
                // another user stops the save with nothing changed.
                Lock (record, user, locked);
                record.SaveEngineeringData (ProjectData (project));
                record.SaveCustomAttributes (AttributesXml (project.CustomAttributes));

                // A snapshot of the items, so the stale-id check and the write loop compare
                // against one fixed list.
                List<DtmListItem> items = project.DtmListImpl.Items.ToList ();
                IDTMTable2 dtmTable = record.DTMTable;
                // The stale ids are gathered with ToList before any removal, because DtmIds reads
                // the table lazily by index. Example: a table holding A, B, C and items B, C gives
                // stale A, which is unlocked, then removed.
                foreach (string staleId in DtmIds (dtmTable).Where (id => items.All (item => item.DTMID != id)).ToList ())
                {
                    Unlock (dtmTable [ staleId ]);
                    dtmTable.Remove (staleId);
                }

                foreach (DtmListItem item in items)
                {
                    // DtmIds rescans the table for each item, so an id already stored keeps its
                    // record and a new id gets a record added.
                    IDTMRecord2 dtmRecord = DtmIds (dtmTable).Contains (item.DTMID) ? dtmTable [ item.DTMID ] : dtmTable.Add (item.DTMID);
                    // Lock returns at once for a record that already reports IsLocked. Such a
                    // record, for instance one kept locked by an earlier save, is not added to
                    // locked and so is not released by this call.
                    Lock (dtmRecord, user, locked);
                    dtmRecord.SaveEngineeringData (DtmData (item));
                    dtmRecord.SaveCustomAttributes (AttributesXml (item.CustomAttributes));
                }

                // The topology table is synced exactly as the DTM table was: stale node ids are
                // removed, then each node is written to an existing or new record.
                List<DtmTopologyNode> nodes = project.TopologyImpl.Nodes.ToList ();
                ITopologyTable2 topologyTable = record.TopologyTable;
                foreach (string staleId in NodeIds (topologyTable).Where (id => nodes.All (node => node.NodeID != id)).ToList ())
                {
                    Unlock (topologyTable [ staleId ]);
                    topologyTable.Remove (staleId);
                }

                foreach (DtmTopologyNode node in nodes)
                {
                    ITopologyRecord2 nodeRecord = NodeIds (topologyTable).Contains (node.NodeID) ? topologyTable [ node.NodeID ] : topologyTable.Add (node.NodeID);
                    Lock (nodeRecord, user, locked);
                    nodeRecord.SaveEngineeringData (NodeData (node));
                }
            }
            finally
            {
                // Only records this call locked are released; records that were already locked
                // keep their lock.
                if (releaseLocks)
                {
                    foreach (IDBRecord2 lockedRecord in locked)
                    {
                        lockedRecord.Unlock ();
                    }
                }
            }
        }

        /// <summary>
        /// Items and nodes are added to the project; nothing here clears what it already holds.
        /// </summary>
        public static void Load (FrameProject project, IProjectRecord2 record)
        {
            // Null or empty engineering data gives an empty Project element, so a fresh record
            // loads without a version check failing.
            XmlElement projectElement = Read (record.LoadEngineeringData (), "Project");
            if (projectElement.HasAttribute ("version") && projectElement.GetAttribute ("version") != FormatVersion)
            {
                throw new EngineeringDataReadException ("The project data is of version " + projectElement.GetAttribute ("version") + ".");
            }

            // Attributes come from their own string, separate from the engineering XML.
            ReadAttributes (record.LoadCustomAttributes (), project.CustomAttributes);

            IDTMTable2 dtmTable = record.DTMTable;
            // All DTMs are created before any topology record is read, since each node is looked
            // up by its DTM id.
            for (int i = 0; i < dtmTable.Count (); i++)
            {
                IDTMRecord2 dtmRecord = dtmTable [ i ];
                XmlElement dtmElement = Read (dtmRecord.LoadEngineeringData (), "Dtm");
                // The stored type key, tag and data set, plus the vendor and version written by
                // DtmData, recreate the item.
                DtmListItem item = project.CreateStoredItem (dtmRecord.DTMID, dtmElement.GetAttribute ("type"), dtmElement.GetAttribute ("tag"), ReadDataset (dtmElement),
                    new Fdt.Dtm.DeviceTypeInfo { Name = dtmElement.GetAttribute ("tag"), Vendor = dtmElement.GetAttribute ("vendor"), Version = dtmElement.GetAttribute ("version") });
                ReadAttributes (dtmRecord.LoadCustomAttributes (), item.CustomAttributes);
            }

            ITopologyTable2 topologyTable = record.TopologyTable;
            for (int i = 0; i < topologyTable.Count (); i++)
            {
                ITopologyRecord2 nodeRecord = topologyTable [ i ];
                XmlElement nodeElement = Read (nodeRecord.LoadEngineeringData (), "Node");
                // A topology record's NodeID is the id of the DTM it wraps.
                DtmListItem item = project.DtmListImpl.Get (nodeRecord.NodeID);
                if (item == null)
                {
                    throw new EngineeringDataReadException ("The topology node " + nodeRecord.NodeID + " names no DTM of the project.");
                }

                // A Parent element without a channel attribute gives a null channel, which matches
                // NodeData writing the attribute only when the channel is not null.
                project.TopologyImpl.Restore (
                    item,
                    nodeElement.SelectNodes ("Parent").OfType<XmlElement> ().Select (parent => Tuple.Create (parent.GetAttribute ("id"), parent.HasAttribute ("channel") ? parent.GetAttribute ("channel") : null)),
                    nodeElement.SelectNodes ("Child").OfType<XmlElement> ().Select (child => child.GetAttribute ("id")));
            }
        }

        /// <summary>
        /// A record that already reports IsLocked is left as it is and not recorded. Otherwise a
        /// refused lock throws with the holder named by lockedBy, and a granted one is recorded so
        /// that Save can release it.
        /// </summary>
        private static void Lock (IDBRecord2 record, UserInformation user, List<IDBRecord2> locked)
        {
            if (record.IsLocked)
            {
                return;
            }

            UserInformation lockedBy;
            if (!record.Lock (user, out lockedBy))
            {
                throw new RuntimeFrameException ("The project data is locked by " + lockedBy + ".");
            }

            locked.Add (record);
        }

        /// <summary>
        /// A record that a save without releasing its locks wrote stays locked; it is unlocked
        /// before it is removed.
        /// </summary>
        private static void Unlock (IDBRecord2 record)
        {
            if (record.IsLocked)
            {
                record.Unlock ();
            }
        }

        /// <summary>
        /// Yields lazily and reads Count on every step, so it reflects the table as it is while
        /// being enumerated.
        /// </summary>
        private static IEnumerable<string> DtmIds (IDTMTable2 table)
        {
            for (int i = 0; i < table.Count (); i++)
            {
                yield return table [ i ].DTMID;
            }
        }

        private static IEnumerable<string> NodeIds (ITopologyTable2 table)
        {
            for (int i = 0; i < table.Count (); i++)
            {
                yield return table [ i ].NodeID;
            }
        }

        /// <summary>
        /// The RootNode list is taken from Topology.RootNodes at save time. Load rebuilds roots
        /// from nodes that have no parent links instead.
        /// </summary>
        private static byte [ ] ProjectData (FrameProject project)
        {
            return Write ("Project", element =>
            {
                element.SetAttribute ("name", project.ProjectName);
                element.SetAttribute ("version", FormatVersion);
                foreach (ITopologyNode root in project.Topology.RootNodes)
                {
                    Append (element, "RootNode").SetAttribute ("id", root.NodeID);
                }
            });
        }

        /// <summary>
        /// The data set of a DTM element.
        /// </summary>
        internal static Dataset ReadDataset (XmlElement dtmElement)
        {
            // A missing Data element gives an empty data set; a repeated key keeps the last Value
            // read.
            var dataset = new Dataset ();
            foreach (XmlElement value in dtmElement.SelectNodes ("Data/Value"))
            {
                dataset [ value.GetAttribute ("key") ] = value.InnerText;
            }

            return dataset;
        }

        /// <summary>
        /// A DTM's tag, device type (with its vendor and version, which a DTM whose type is not
        /// installed shows) and data set; an export with data sets carries the same.
        /// </summary>
        internal static byte [ ] DtmData (DtmListItem item)
        {
            return Write ("Dtm", element =>
            {
                element.SetAttribute ("tag", item.TAG);
                element.SetAttribute ("type", item.StoredTypeKey);
                element.SetAttribute ("vendor", item.DTMTypeInfo.Vendor);
                element.SetAttribute ("version", item.DTMTypeInfo.Version);
                XmlElement data = Append (element, "Data");
                // Keys are sorted ordinally, so the same data set always produces the same bytes.
                foreach (KeyValuePair<string, string> value in item.Dataset.Values.OrderBy (pair => pair.Key, StringComparer.Ordinal))
                {
                    XmlElement valueElement = Append (data, "Value");
                    valueElement.SetAttribute ("key", value.Key);
                    valueElement.InnerText = value.Value;
                }
            });
        }

        /// <summary>
        /// One Parent element per link and one Child element per child id, both in list order, so
        /// Restore gets them back in the same order.
        /// </summary>
        private static byte [ ] NodeData (DtmTopologyNode node)
        {
            return Write ("Node", element =>
            {
                foreach (Tuple<string, string> link in node.Links)
                {
                    XmlElement parent = Append (element, "Parent");
                    parent.SetAttribute ("id", link.Item1);
                    // The channel attribute is left out for a null channel, so Load reads null
                    // back.
                    if (link.Item2 != null)
                    {
                        parent.SetAttribute ("channel", link.Item2);
                    }
                }

                foreach (string childId in node.Children)
                {
                    Append (element, "Child").SetAttribute ("id", childId);
                }
            });
        }

        /// <summary>
        /// Returns an XML string rather than bytes, because custom attributes are saved through
        /// their own record call.
        /// </summary>
        private static string AttributesXml (ICustomAttributes attributes)
        {
            var document = new XmlDocument ();
            XmlElement root = document.CreateElement ("CustomAttributes");
            document.AppendChild (root);
            foreach (string name in attributes.Names)
            {
                XmlElement attribute = Append (root, "Attribute");
                attribute.SetAttribute ("name", name);
                // A null value is stored as empty text, so it loads back as an empty string.
                attribute.InnerText = attributes [ name ] ?? string.Empty;
            }

            return document.OuterXml;
        }

        private static void ReadAttributes (string xml, ICustomAttributes attributes)
        {
            // A record with no stored attributes leaves the collection as it is.
            if (string.IsNullOrEmpty (xml))
            {
                return;
            }

            var document = new XmlDocument ();
            document.LoadXml (xml);
            foreach (XmlElement attribute in document.SelectNodes ("/CustomAttributes/Attribute"))
            {
                attributes.Add (attribute.GetAttribute ("name"), attribute.InnerText, true);
            }
        }

        /// <summary>
        /// Creates a document with only the named root, lets fill add to it, and returns the UTF-8
        /// bytes of OuterXml; no XML declaration is added.
        /// </summary>
        private static byte [ ] Write (string rootName, Action<XmlElement> fill)
        {
            var document = new XmlDocument ();
            XmlElement root = document.CreateElement (rootName);
            document.AppendChild (root);
            fill (root);
            return Encoding.UTF8.GetBytes (document.OuterXml);
        }

        /// <summary>
        /// Null or empty data gives a new empty element named rootName. A document with a different
        /// root throws EngineeringDataReadException, and malformed bytes fail in XmlDocument.Load.
        /// </summary>
        internal static XmlElement Read (byte [ ] data, string rootName)
        {
            var document = new XmlDocument ();
            if (data != null && data.Length > 0)
            {
                using (var stream = new MemoryStream (data))
                {
                    document.Load (stream);
                }
            }

            if (document.DocumentElement == null)
            {
                return document.AppendChild (document.CreateElement (rootName)) as XmlElement;
            }

            if (document.DocumentElement.Name != rootName)
            {
                throw new EngineeringDataReadException ("The record holds no " + rootName + " data.");
            }

            return document.DocumentElement;
        }

        /// <summary>
        /// The child is created in the parent's own document, so it can be appended without
        /// importing.
        /// </summary>
        private static XmlElement Append (XmlElement parent, string name)
        {
            return (XmlElement)parent.AppendChild (parent.OwnerDocument.CreateElement (name));
        }
    }
}
