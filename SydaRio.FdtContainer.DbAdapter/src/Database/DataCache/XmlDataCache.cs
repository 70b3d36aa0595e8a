/*
 * Groups XmlData rows by their Id at construction, with one XmlDataBuilder per Id, and returns the
 * joined text for an Id on request, building it on the first read.
 */
using System;
using System.Collections.Generic;

namespace SydaRio.FdtContainer.DbAdapter.Database.DataCache
{
    class XmlDataCache
    {
        private readonly Dictionary<Guid, XmlDataBuilder> _datas;

        public XmlDataCache(IEnumerable<XmlData> data)
        {
            _datas = new Dictionary<Guid, XmlDataBuilder>();
            LoadDatas(data);
        }

        /// <summary>
        /// Returns null for an Id that had no rows; an Id whose rows hold only empty text gives an
        /// empty string instead.
        /// </summary>
        public string this[Guid id]
        {
            get
            {
                XmlDataBuilder databuilder;

                if (_datas.TryGetValue(id, out databuilder))
                {
                    return databuilder.Value;
                }

                return null;
            }
        }

        private void LoadDatas(IEnumerable<XmlData> data)
        {
            // The sequence is enumerated only here, during construction.
            foreach (var clip in data)
            {
                var id = clip.Id;
                XmlDataBuilder databuilder;
                
                if (!_datas.TryGetValue(id, out databuilder))
                {
                    databuilder = new XmlDataBuilder();
                    _datas.Add(id, databuilder);
                }

                // Register throws if one Id has two rows with the same Index, because
                // SortedList.Add rejects duplicate keys.
                databuilder.Register(clip);
            }
        }
    }
}
