/*
 * Joins the XML clips that share one Id into a single string. Register collects the clips in a
 * SortedList keyed by Index. The first read of Value joins them, stores the result and drops the
 * list, so later reads return the stored string. Register must not be called after that first
 * read, except when no clips were registered.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Database.DataCache
{
    class XmlDataBuilder
    {
        private SortedList<int, string> _clips;
        private bool _updated;
        private string _value;

        public XmlDataBuilder()
        {
            _clips = new SortedList<int, string>();
            _updated = false;
        }

        public string Value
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

        public void Register(XmlData clip)
        {
            // SortedList.Add throws ArgumentException if a clip with the same Index is already
            // there.
            _clips.Add(clip.Index, clip.Data);
        }

        private void UpdateValue()
        {
            // No clips gives an empty string, not null; this return skips the release of the list
            // below.
            if (_clips.Count == 0)
            {
                _value = string.Empty;
                return;
            }
            else if (_clips.Count == 1)
            {
                // A single clip is used as it is, with no copy.
                _value = _clips.Values[0];
            }
            else
            {
                var builder = new StringBuilder();

                // Values come in ascending Index order, so clips registered with indexes 2, 0, 1
                // are joined as 0, 1, 2.
                foreach (var clip in _clips.Values)
                {
                    builder.Append(clip);
                }

                _value = builder.ToString();
            }

            _clips = null;
        }
    }
}
