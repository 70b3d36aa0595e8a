using System;
using System.Collections.Generic;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Database.DataCache
{
    /// <summary>
    /// Reassembles one binary payload from chunks registered in any order, sorted by Index.
    /// </summary>
    class BinaryDataBuilder
    {
        private SortedList<int, byte[]> _clips;
        private bool _updated;
        private byte[] _value;

        public BinaryDataBuilder()
        {
            _clips = new SortedList<int, byte[]>();
            _updated = false;
        }

        /// <summary>
        /// The first read builds the value and drops the chunks, so Register must not be called
        /// after Value is read.
        /// </summary>
        public byte[] Value
        {
            get
            {
                // We can register and retrieve and have use of the value
                // multiple times. Only perform this calculation when it's
                // accessed after new data is added to this object
                if (!_updated)
                {
                    UpdateValue();
                    _updated = true;
                }

                return _value;
            }
        }

        /// <summary>
        /// A duplicate Index throws ArgumentException from SortedList.
        /// </summary>
        public void Register(BinaryData clip)
        {
            // Clips are converted to arrays so that we don't need to do it on
            // every read operation
            _clips.Add(clip.Index, clip.Data.ToArray());
        }

        /// <summary>
        /// Concatenates chunks in list order, for example lengths 8000 and 300 give 8300 bytes with
        /// the second at offset 8000.
        /// </summary>
        private static byte[] Merge(IList<byte[]> clips)
        {
            var numClips = clips.Count;
            var totalLength = 0;

            for (var i = 0; i < numClips; ++i)
            {
                var clip = clips[i];
                totalLength += clip.Length;
            }

            // No chunks, or only empty chunks, give null rather than an empty array.
            if (totalLength == 0)
            {
                return null;
            }

            var value = new byte[totalLength];
            var offset = 0;

            for (var i = 0; i < numClips; ++i)
            {
                var clip = clips[i];
                clip.CopyTo(value, offset);
                offset += clip.Length;
            }

            return value;
        }

        private void UpdateValue()
        {
            // A single chunk is returned as is, with no copy.
            _value = _clips.Count == 1 ? _clips.Values[0] : Merge(_clips.Values);
            _clips = null;
        }
    }
}
