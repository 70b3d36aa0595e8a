// Stand-in for the DevExpress data library (DevExpress.Utils.Localization): localized strings by enum id.
using System;
using System.Collections.Generic;
using System.Text;

namespace DevExpress.Utils.Localization
{
    /// <summary>
    /// Gives the text of a string id. The active localizer reads the strings added to it; an id
    /// without a string reads as its name split into words ("FilterEditorTitle" gives "Filter Editor Title").
    /// </summary>
    public class XtraLocalizer<T> where T : struct
    {
        private static XtraLocalizer<T> _active;

        private readonly Dictionary<T, string> _strings = new Dictionary<T, string>();

        public static XtraLocalizer<T> Active
        {
            get { return _active ?? (_active = new XtraLocalizer<T>()); }
            set { _active = value; }
        }

        public void AddString(T id, string text)
        {
            _strings[id] = text;
        }

        public virtual string GetLocalizedString(T id)
        {
            string text;
            if (_strings.TryGetValue(id, out text))
            {
                return text;
            }

            var name = id.ToString();
            var builder = new StringBuilder(name.Length + 8);
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]) && !char.IsUpper(name[i - 1]))
                {
                    builder.Append(' ');
                }
                builder.Append(name[i]);
            }
            return builder.ToString();
        }
    }
}
