using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Fdt;
using Fdt.Dtm;
using Fdt.Frame.ImportExport;
using MelmeNix.Runtime.Catalog;
using MelmeNix.Runtime.Exceptions;

namespace MelmeNix.Runtime.Project
{
    /// <summary>
    /// The DTM instances of a project, in the order they were added.
    /// </summary>
    internal sealed class DtmList : IDTMList
    {
        private readonly FrameProject m_project;
        private readonly List<DtmListItem> m_items = new List<DtmListItem> ();

        public DtmList (FrameProject project)
        {
            this.m_project = project;
        }

        public IDTMListItem this [ string dtmId ]
        {
            get { return this.Get (dtmId); }
        }

        public bool Contains (string dtmId)
        {
            return dtmId != null && this.Get (dtmId) != null;
        }

        public int Count
        {
            get
            {
                lock (this.m_items)
                {
                    return this.m_items.Count;
                }
            }
        }

        public IDTMListEvents Events
        {
            get { return this.m_project; }
        }

        public bool HasRunningDtm
        {
            get { return this.Items.Any (item => item.Dtm != null); }
        }

        public bool IsMemoryOptimizationEnabled { get; set; }

        internal IEnumerable<DtmListItem> Items
        {
            get
            {
                lock (this.m_items)
                {
                    return this.m_items.ToList ();
                }
            }
        }

        /// <summary>
        /// Adds a new instance of a catalogue device type; its tag is the device type's name,
        /// numbered when the name is taken.
        /// </summary>
        public IDTMListItem AddDtm (ITypeInfoProvider typeInfo)
        {
            var fdt2TypeInfo = typeInfo as Fdt2TypeInfoProvider;
            if (fdt2TypeInfo == null)
            {
                throw new FdtVersionDisabledException ("Only device types of installed FDT 2 DTMs can be added.");
            }

            var item = new DtmListItem (this.m_project, Guid.NewGuid ().ToString ("D"), fdt2TypeInfo, this.UniqueTag (fdt2TypeInfo.Name), new Dataset (), true, null, null);
            this.Add (item);
            this.m_project.OnDtmChanged (item.DTMID);
            return item;
        }

        public void RemoveDTM (string dtmId)
        {
            this.RemoveDTM (dtmId, false);
        }

        /// <summary>
        /// Removes an instance that is no longer in the topology. A running DTM is ended; an
        /// online one only when forced.
        /// </summary>
        public void RemoveDTM (string dtmId, bool forced)
        {
            DtmListItem item = this.Get (dtmId);
            if (item == null)
            {
                throw new DTMException (dtmId, "The project holds no DTM " + dtmId + ".");
            }

            if (this.m_project.TopologyImpl.Contains (dtmId))
            {
                throw new TopologyValidateException ("The DTM '" + item.TAG + "' is still in the topology.");
            }

            if (item.IsOnline && !forced)
            {
                throw new InvalidDTMStateException (dtmId, "The DTM '" + item.TAG + "' is online.");
            }

            item.Release (true);
            lock (this.m_items)
            {
                this.m_items.Remove (item);
            }

            this.m_project.OnDtmChanged (dtmId);
        }

        public void DisposeAllDTMs (bool forced)
        {
            foreach (DtmListItem item in this.Items)
            {
                if (item.IsOnline && !forced)
                {
                    continue;
                }

                item.Release (false);
            }
        }

        /// <summary>
        /// The DTM's node for a copy: its tag, with its device type and data set as the project
        /// stores them.
        /// </summary>
        public DtmNode ExportDTM (string dtmId)
        {
            DtmListItem item = this.Get (dtmId);
            if (item == null)
            {
                throw new DTMException (dtmId, "The project holds no DTM " + dtmId + ".");
            }

            return Export (item, true);
        }

        public IDTMListItem ImportDTM (DtmNode dtmNode)
        {
            return this.Import (dtmNode, true);
        }

        /// <summary>
        /// The installed device type an exported FDT 2 node names; null for other nodes.
        /// </summary>
        public ITypeInfoProvider GetTypeInfoProvider (DtmNode dtmNode)
        {
            XmlElement dtmElement = DtmElement (dtmNode);
            return dtmElement == null ? null : this.m_project.InstalledType (dtmElement.GetAttribute ("type"));
        }

        /// <summary>
        /// The device type an import error names: the installed one, else one named after the
        /// FDT 1 node's DTM information or the node's tag, which no DTM of the catalogue handles.
        /// </summary>
        internal ITypeInfoProvider ReportedType (DtmNode dtmNode)
        {
            var fdt1Node = dtmNode as Fdt1DtmNode;
            var dtmInfo = new XmlDocument ();
            if (fdt1Node != null && !string.IsNullOrEmpty (fdt1Node.DtmInfoXml))
            {
                dtmInfo.LoadXml (fdt1Node.DtmInfoXml);
            }

            return this.GetTypeInfoProvider (dtmNode) ?? new Fdt2TypeInfoProvider (null, null, null, null,
                new DeviceTypeInfo { Name = dtmInfo.DocumentElement == null ? dtmNode.DtmSystemGuiLabel : dtmInfo.DocumentElement.GetAttribute ("name") },
                fdt1Node == null ? null : new Version (1, 2));
        }

        /// <summary>
        /// The DTM's node with a node for each of its channels (no DTMs below them yet); the DTM
        /// is started for them. Its tag goes on every export, as the label; its device type and data
        /// set with <paramref name="withData"/> only.
        /// </summary>
        internal static Fdt2DtmNode Export (DtmListItem item, bool withData)
        {
            using (IDTMProxy proxy = item.OpenDTM ())
            {
                return new Fdt2DtmNode
                {
                    DtmSystemTag = new Guid (item.DTMID),
                    DtmSystemGuiLabel = item.TAG,
                    ImportExportDataset = withData ? Encoding.UTF8.GetString (ProjectStore.DtmData (item)) : null,
                    ChannelNodes = new FdtList<CommunicationChannelNode> (proxy.CommChannelInfos.Select (channel => new CommunicationChannelNode { Id = channel.Id, Label = channel.Label, ChildDtmNodes = new FdtList<DtmNode> () }))
                };
            }
        }

        /// <summary>
        /// Adds a new instance from an exported node: a new id, the node's tag (numbered when
        /// taken), its device type and, with <paramref name="withData"/>, its data set; without
        /// one the instance starts as a new one.
        /// </summary>
        internal IDTMListItem Import (DtmNode dtmNode, bool withData)
        {
            if (!(dtmNode is Fdt2DtmNode))
            {
                throw new FdtVersionDisabledException ("Only DTMs of FDT 2 can be imported.");
            }

            var typeInfo = (Fdt2TypeInfoProvider)this.GetTypeInfoProvider (dtmNode);
            if (typeInfo == null)
            {
                throw new DTMNotInstalledException (dtmNode.DtmSystemTag.ToString ("D"), "The device type of '" + dtmNode.DtmSystemGuiLabel + "' is not installed.");
            }

            Dataset dataset = withData ? ProjectStore.ReadDataset (DtmElement (dtmNode)) : new Dataset ();
            var item = new DtmListItem (this.m_project, Guid.NewGuid ().ToString ("D"), typeInfo, this.UniqueTag (dtmNode.DtmSystemGuiLabel), dataset, dataset.Values.Count == 0, null, null);
            this.Add (item);
            this.m_project.OnDtmChanged (item.DTMID);
            return item;
        }

        public IEnumerator<IDTMListItem> GetEnumerator ()
        {
            return this.Items.Cast<IDTMListItem> ().GetEnumerator ();
        }

        IEnumerator IEnumerable.GetEnumerator ()
        {
            return this.GetEnumerator ();
        }

        internal DtmListItem Get (string dtmId)
        {
            lock (this.m_items)
            {
                return this.m_items.FirstOrDefault (item => item.DTMID == dtmId);
            }
        }

        internal void Add (DtmListItem item)
        {
            lock (this.m_items)
            {
                this.m_items.Add (item);
            }
        }

        private static XmlElement DtmElement (DtmNode dtmNode)
        {
            var fdt2Node = dtmNode as Fdt2DtmNode;
            return fdt2Node == null || fdt2Node.ImportExportDataset == null ? null : ProjectStore.Read (Encoding.UTF8.GetBytes (fdt2Node.ImportExportDataset), "Dtm");
        }

        private string UniqueTag (string name)
        {
            var tags = new HashSet<string> (this.Items.Select (item => item.TAG), StringComparer.OrdinalIgnoreCase);
            string tag = name;
            for (int number = 2; tags.Contains (tag); number++)
            {
                tag = name + " (" + number + ")";
            }

            return tag;
        }
    }
}
