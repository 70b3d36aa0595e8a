/*
 * Groups BinaryData rows by their Id at construction, with one BinaryDataBuilder per Id, and
 * returns the joined bytes for an Id on request, building them on the first read.
 */
using System;
using System.Collections.Generic;

namespace SydaRio.FdtContainer.DbAdapter.Database.DataCache
{
    class BinaryDataCache
    {
        private readonly Dictionary<Guid, BinaryDataBuilder> _datas;

        public BinaryDataCache(IEnumerable<BinaryData> data)
        {
            _datas = new Dictionary<Guid, BinaryDataBuilder>();
            LoadDatas(data);
        }

        public byte[] this[Guid id]
        {
            get
            {
                BinaryDataBuilder databuilder;

                if (_datas.TryGetValue(id, out databuilder))
                {
                    return databuilder.Value;
                }

                // An Id that had no rows gives null.
                return null;
            }
        }

        private void LoadDatas(IEnumerable<BinaryData> data)
        {
            // The sequence is enumerated only here, during construction.
            foreach (var clip in data)
            {
                var id = clip.Id;
                BinaryDataBuilder databuilder;

                if (!_datas.TryGetValue(id, out databuilder))
                {
                    databuilder = new BinaryDataBuilder();
                    _datas.Add(id, databuilder);
                }

                // Register throws if one Id has two rows with the same Index, because
                // SortedList.Add rejects duplicate keys.
                databuilder.Register(clip);
            }
        }
    }
}
