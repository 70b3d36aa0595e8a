/*
 * Holds the layout state of a document window, its tab group index and vertical flag, on top of
 * the base window layout, and writes it to XML, reads it back and compares it for equality.
 * Writing emits an attribute only for a non-default value: a non-negative index or a true flag.
 * Reading resets each field to its default before parsing, so a missing or empty attribute gives
 * -1 or false. Equality checks the base first, then traces the first field that differs.
 */
using System;
using System.Xml;
using Callalor.DDP.DesktopServices;
using Callalor.DDP.XmlDoc;
using Callalor.DDP.CoreServices;


namespace Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation
{
    /// <summary>
    /// Class to hold document window layout information.
    /// </summary>
    class ENGDocumentWindowLayoutInfo : ENGWindowLayoutInfo
    {
        protected bool _isVertical;
        /// <summary>
        /// -1 means no tab group; negative values are never written to XML.
        /// </summary>
        protected int _tabGroupIdx = -1;

        internal ENGDocumentWindowLayoutInfo()
            : base()
        {
            _type = ENGLayoutInfo.LayoutInfoTypes.DocumentWindow;
        }
        /// <summary>
        /// Copy constructor: the base copies its own fields, and this adds the tab group index and
        /// orientation.
        /// </summary>
        internal ENGDocumentWindowLayoutInfo(ENGDocumentWindowLayoutInfo info)
            : base(info)
        {
            _type = ENGLayoutInfo.LayoutInfoTypes.DocumentWindow;
            _tabGroupIdx = info.TabGroupIdx;
            _isVertical = info.IsVertical;
        }

        #region Equality checking
        public override bool CheckEqual(object obj)
        {
            if (!base.CheckEqual(obj)) return false;
            ENGDocumentWindowLayoutInfo info = obj as ENGDocumentWindowLayoutInfo;
            // Returns false when obj is not a document window layout.
            if (info == null) return false;
            if (_tabGroupIdx != info.TabGroupIdx)
            {
                // Traces only the first differing field, because the method returns at once.
                ENGLayoutInfo.CheckEqualTrace(Token_TabGroupIdx);
                return false;
            }
            if (_isVertical != info.IsVertical)
            {
                ENGLayoutInfo.CheckEqualTrace(Token_IsVertical);
                return false;
            }
            return true;
        }
        #endregion

        #region Serialization interface
        internal override void WriteLayoutInformation(XmlTextWriter writer)
        {
            // Write base class at first.
            base.WriteLayoutInformation(writer);

            // _tabIdx is inherited. A negative index is left out, so ReadLayoutInformation
            // restores -1 for it.
            if (_tabIdx >= 0)
            {   // Write 'tabIdx'...
                writer.WriteStartAttribute("", Token_TabIdx, "");
                writer.WriteString(_tabIdx.ToString());
                writer.WriteEndAttribute();
            }

            if (_tabGroupIdx >= 0)
            {   // Write 'tabGroupIdx'...
                writer.WriteStartAttribute("", Token_TabGroupIdx, "");
                writer.WriteString(_tabGroupIdx.ToString());
                writer.WriteEndAttribute();
            }

            // Only true is written; Boolean.ToString gives "True", which Boolean.Parse accepts on
            // reading.
            if (_isVertical)
            {
                writer.WriteStartAttribute("", Token_IsVertical, "");
                writer.WriteString(_isVertical.ToString());
                writer.WriteEndAttribute();
            }
        }

        internal override void ReadLayoutInformation(Xml item)
        {
            base.ReadLayoutInformation(item);

            // Each field is reset before parsing, so a reused instance never keeps a stale value
            // when its attribute is absent. Non-numeric text makes Int32.Parse throw.
            _tabIdx = -1;
            if (item.GetAttrValue(Token_TabIdx) != null && item.GetAttrValue(Token_TabIdx).Length > 0) _tabIdx = Int32.Parse(item.GetAttrValue(Token_TabIdx));

            _tabGroupIdx = -1;
            if (item.GetAttrValue(Token_TabGroupIdx) != null && item.GetAttrValue(Token_TabGroupIdx).Length > 0) _tabGroupIdx = Int32.Parse(item.GetAttrValue(Token_TabGroupIdx));

            _isVertical = false;
            if (item.GetAttrValue(Token_IsVertical) != null && item.GetAttrValue(Token_IsVertical).Length > 0) _isVertical = Boolean.Parse(item.GetAttrValue(Token_IsVertical));
        }
        #endregion Serialization interface

        internal int TabGroupIdx
        {
            get { return _tabGroupIdx; }
            set { _tabGroupIdx = value; }
        }

        internal bool IsVertical
        {
            get { return _isVertical; }
            set { _isVertical = value; }
        }
    }
}
