/*
 * Converts desktop-object settings between XML attributes and typed values such as enums,
 * commands, types and reference objects. A single lazily created instance inherits the generic
 * attribute readers of XmlReaderHelper. Most readers here fetch the attribute as a string and
 * return the caller's default when that string is null or empty; otherwise they hand it to
 * DesktopConvert. The writers switch on an enum value and emit a fixed string through
 * XmlDocumentElementHelperSingleton. The explicit IDesktopObjectXmlHelper members pass their calls
 * to the inherited base readers without change.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.FoundationObjects.Commands;
using Callalor.DDP.XmlHelper;

namespace Callalor.DDP.DesktopObjects
{
	/// <summary>
	/// Only the Instance property creates objects, because the constructor is private. Every caller
	/// shares the one object it returns.
	/// </summary>
	internal class DesktopObjectXmlHelper : XmlReaderHelper, IDesktopObjectXmlHelper
	{
		//**************************************************************
		#region Private Members
		//**************************************************************

		private static DesktopObjectXmlHelper _instance = null;

		//**************************************************************
		#endregion
		//**************************************************************

		//**************************************************************
		#region Constructors
		//**************************************************************

		private DesktopObjectXmlHelper()
		{
		}

		//**************************************************************
		#endregion // Constructors
		//**************************************************************

		//**************************************************************
		#region Instance
		//**************************************************************

		public static DesktopObjectXmlHelper Instance
		{
			get
			{
				// The instance is built on the first read of Instance. Each later read returns
				// that same object.
				if (_instance == null)
				{
					_instance = new DesktopObjectXmlHelper();
				}

				return _instance;
			}
		}

		//**************************************************************
		#endregion // Instance
		//**************************************************************

		//**************************************************************
		#region Read
		//**************************************************************

		public ActionViewStyle ReadActionViewStyle(string attribute, XmlReader reader, ActionViewStyle defaultValue)
		{
			// Unlike the other readers, the fallback passed here is "Default" rather than an empty
			// string. So whenever ReadStringAttribute returns its fallback, the text "Default"
			// goes to DesktopConvert. In that case defaultValue is not returned.
			string s = ReadStringAttribute(attribute, reader, "Default");
			if (string.IsNullOrEmpty(s))
			{
				return defaultValue;
			}

			return DesktopConvert.StringToActionViewStyle(s);
		}

        public void WriteActionViewStyleAttribute(string attribute, XmlWriter xmlWriter, ActionViewStyle valueToWrite)
        {
            // TextOnlyAlways is written as "TextOnly", not under its enum name. A value outside
            // the three listed cases matches no branch and writes no attribute.
            switch (valueToWrite)
            {
                case ActionViewStyle.TextOnlyAlways:
                    XmlDocumentElementHelperSingleton.Instance.WriteAttribute(attribute, xmlWriter, "TextOnly");
                    break;

                case ActionViewStyle.ImageAndText:
                    XmlDocumentElementHelperSingleton.Instance.WriteAttribute(attribute, xmlWriter, "ImageAndText");
                    break;

                case ActionViewStyle.Default:
                    XmlDocumentElementHelperSingleton.Instance.WriteAttribute(attribute, xmlWriter, "Default");
                    break;
            }
        }        

        public void WriteToolbarPositionAttribute(string attribute, XmlWriter xmlWriter, ToolbarPosition valueToWrite)
        {
            // Each of the five positions is written under its own enum name. Any other value
            // writes nothing.
            switch (valueToWrite)
            {
                case ToolbarPosition.Top:
                    XmlDocumentElementHelperSingleton.Instance.WriteAttribute(attribute, xmlWriter, "Top");
                    break;

                case ToolbarPosition.Bottom:
                    XmlDocumentElementHelperSingleton.Instance.WriteAttribute(attribute, xmlWriter, "Bottom");
                    break;

                case ToolbarPosition.Left:
                    XmlDocumentElementHelperSingleton.Instance.WriteAttribute(attribute, xmlWriter, "Left");
                    break;

                case ToolbarPosition.Right:
                    XmlDocumentElementHelperSingleton.Instance.WriteAttribute(attribute, xmlWriter, "Right");
                    break;

                case ToolbarPosition.None:
                    XmlDocumentElementHelperSingleton.Instance.WriteAttribute(attribute, xmlWriter, "None");
                    break;
            }
        }        

        public StatusbarPanelAutoSize ReadStatusbarAutosizeAttribute(string attribute, XmlReader reader, StatusbarPanelAutoSize defaultValue)
		{
			// The empty-string fallback means that an empty attribute, or a fallback return,
			// yields defaultValue. In those cases the panel auto-size converter is never called.
			string s = ReadStringAttribute(attribute, reader, string.Empty);
			if (string.IsNullOrEmpty(s))
			{
				return defaultValue;
			}

			return DesktopConvert.StringToStatusbarPanelAutoSize(s);
		}

		public StatusbarPanelAlignment ReadAlignmentAttribute(string attribute, XmlReader reader, StatusbarPanelAlignment defaultValue)
		{
			// This follows the same rule as the auto-size reader. Only a non-empty string reaches
			// StringToStatusbarPanelAlignment.
			string s = ReadStringAttribute(attribute, reader, string.Empty);
			if (string.IsNullOrEmpty(s))
			{
				return defaultValue;
			}

			return DesktopConvert.StringToStatusbarPanelAlignment(s);
		}

		/// <summary>
		/// Returns defaultValue for an empty element. Otherwise it moves to the first child start
		/// element and builds an object from its name: the type is looked up as
		/// "Callalor.DDP.DesktopObjects.References." plus the element name, and must have a
		/// constructor taking (XmlReader, DesktopObjectReference). If no such type is found,
		/// Type.GetType returns null and CreateInstance throws.
		/// </summary>
		public DesktopObjectReferenceInfo ReadDesktopObjectReferenceInfo(XmlReader reader, DesktopObjectReferenceInfo defaultValue, DesktopObjectReference owner)
		{
			// A self-closing element such as <Ref/> has no children, so there is nothing to build.
			if (reader.IsEmptyElement == true)
			{
				return defaultValue;
			}

			// This records the depth of the owning element. The checks below use it to tell
			// whether the reader has left that element.
			int nodeLevel = reader.Depth;

			// The loop advances node by node until it reaches a start element. At that point
			// reader.Name is the class name used below.
			while (reader.Read() == true)
			{
				// IsStartElement also moves past whitespace, comments and processing instructions.
				// Because of this, formatting between the tags does not stop the search.
				if (reader.IsStartElement() == true)
				{
					break;
				}

				// An end tag at or above the owner's depth means the element closed without a
				// child element. For example, <Ref>  </Ref> returns defaultValue.
				if (reader.NodeType == XmlNodeType.EndElement && reader.Depth <= nodeLevel)
				{
					return defaultValue;
				}

				// This limits how far below the owner the search may go. With nodeLevel 1, a node
				// at depth 4 gives 1 < 2, and the method returns defaultValue.
				if (nodeLevel < reader.Depth - 2)
				{
					return defaultValue;
				}
			}

			// Create the DesktopObjectReferrenceInfo class from its name
			return (DesktopObjectReferenceInfo)System.Activator.CreateInstance(System.Type.GetType("Callalor.DDP.DesktopObjects.References." + reader.Name), new object[] { reader, owner });
		}

		public ModalDialogLayoutStyle ReadModalDialogLayoutStyle(string attribute, XmlReader reader, ModalDialogLayoutStyle defaultValue)
		{
			// An empty or fallback string returns defaultValue. Any other text is converted by
			// StringToModalDialogStyle.
			string s = ReadStringAttribute(attribute, reader, string.Empty);
			if (string.IsNullOrEmpty(s))
			{
				return defaultValue;
			}

			return DesktopConvert.StringToModalDialogStyle(s);
		}

		public ModalDialogButtons ReadModalDialogButtons(string attribute, XmlReader reader, ModalDialogButtons defaultValue)
		{
			// A null reader returns defaultValue without reading anything. The readers above this
			// one have no such check.
			if (reader != null)
			{
				string s = ReadStringAttribute(attribute, reader, string.Empty);
				if (string.IsNullOrEmpty(s) == false)
				{
					return DesktopConvert.StringToModalDialogButtons(s);
				}
			}

			return defaultValue;
		}

		public ToolbarPosition ReadToolbarPosition(string attribute, XmlReader reader, ToolbarPosition defaultValue)
		{
			// The order is the same: a null reader or an empty attribute gives defaultValue. Only
			// non-empty text is converted to a ToolbarPosition.
			if (reader != null)
			{
				string s = ReadStringAttribute(attribute, reader, string.Empty);
				if (string.IsNullOrEmpty(s) == false)
				{
					return DesktopConvert.StringToToolbarPosition(s);
				}
			}

			return defaultValue;
		}

		public ToolWindowState ReadToolWindowState(string attribute, XmlReader reader, ToolWindowState defaultValue)
		{
			if (reader != null)
			{
				// The attribute text is converted only when it is non-empty. All other paths
				// return the caller's defaultValue.
				string s = ReadStringAttribute(attribute, reader, string.Empty);
				if (string.IsNullOrEmpty(s) == false)
				{
					return DesktopConvert.StringToToolWindowState(s);
				}
			}

			return defaultValue;
		}

		public ToolWindowDefaultPosition ReadToolWindowDefaultPosition(string attribute, XmlReader reader, ToolWindowDefaultPosition defaultValue)
		{
			if (reader != null)
			{
				// A null reader or empty text returns defaultValue. Otherwise the string goes to
				// StringToToolWindowDefaultPosition.
				string s = ReadStringAttribute(attribute, reader, string.Empty);
				if (string.IsNullOrEmpty(s) == false)
				{
					return DesktopConvert.StringToToolWindowDefaultPosition(s);
				}
			}

			return defaultValue;
		}

		public Command ReadCommandAttribute(string attribute, XmlReader reader, Command defaultValue)
		{
			if (reader != null)
			{
				string s = ReadStringAttribute(attribute, reader, string.Empty);
				if (string.IsNullOrEmpty(s) == false)
				{
					// The attribute text is resolved to a Command by DesktopConvert. This happens
					// only for a non-null reader and non-empty text.
					return DesktopConvert.StringToCommand(s);
				}
			}

			return defaultValue;
		}

		public DropDownListStyle ReadDropDownListStyle(string attribute, XmlReader reader, DropDownListStyle defaultValue)
		{
			if (reader != null)
			{
				// This uses the same null-reader and empty-string fallback as the other guarded
				// readers.
				string s = ReadStringAttribute(attribute, reader, string.Empty);
				if (string.IsNullOrEmpty(s) == false)
				{
					return DesktopConvert.StringToDropDownListStyle(s);
				}
			}

			return defaultValue;
		}

        public void WriteDropDownListStyleAttribute(string attribute, XmlWriter xmlWriter, DropDownListStyle valueToWrite)
        {
            // The three list styles are written under their enum names. A value outside these
            // cases writes no attribute.
            switch (valueToWrite)
            {
                case DropDownListStyle.Simple:
                    XmlDocumentElementHelperSingleton.Instance.WriteAttribute(attribute, xmlWriter, "Simple");
                    break;

                case DropDownListStyle.DropDownList:
                    XmlDocumentElementHelperSingleton.Instance.WriteAttribute(attribute, xmlWriter, "DropDownList");
                    break;

                case DropDownListStyle.DropDown:
                    XmlDocumentElementHelperSingleton.Instance.WriteAttribute(attribute, xmlWriter, "DropDown");
                    break;
            }
        }        

		public System.Type ReadTypeAttribute(string attribute, XmlReader reader, System.Type defaultValue)
		{
			if (reader != null)
			{
				string s = ReadStringAttribute(attribute, reader, string.Empty);
				if (string.IsNullOrEmpty(s) == false)
				{
					// Type.GetType returns null when the name cannot be resolved. So an attribute
					// that is present but unresolvable gives null rather than defaultValue.
					return System.Type.GetType(s);
				}
			}

			return defaultValue;
		}
		
		//**************************************************************
		#endregion // Read
		//**************************************************************

		//**************************************************************
		#region IDesktopObjectXmlHelper Members
		//**************************************************************

		bool IDesktopObjectXmlHelper.ReadBooleanAttribute(string attribute, XmlReader reader, bool defaultValue)
		{
			// Each explicit interface member exposes the inherited XmlReaderHelper reader of the
			// same name through IDesktopObjectXmlHelper. Arguments are passed in the order
			// received.
			return base.ReadBooleanAttribute(attribute, reader, defaultValue);
		}

		string IDesktopObjectXmlHelper.ReadStringAttribute(string attribute, XmlReader reader, string defaultValue)
		{
			return base.ReadStringAttribute(attribute, reader, defaultValue);
		}

		string IDesktopObjectXmlHelper.ReadFilenameAttribute(string attribute, XmlReader reader, string defaultValue)
		{
			return base.ReadFilenameAttribute(attribute, reader, defaultValue);
		}

		int IDesktopObjectXmlHelper.ReadIntegerAttribute(string attribute, XmlReader reader, int defaultValue)
		{
			// Like its neighbours, this returns exactly what the base reader returns, including
			// that reader's own handling of a missing or invalid attribute.
			return base.ReadIntegerAttribute(attribute, reader, defaultValue);
		}

		Point IDesktopObjectXmlHelper.ReadPointAttribute(string attribute, XmlReader reader, Point defaultValue)
		{
			return base.ReadPointAttribute(attribute, reader, defaultValue);
		}

		Size IDesktopObjectXmlHelper.ReadSizeAttribute(string attribute, XmlReader reader, Size defaultValue)
		{
			return base.ReadSizeAttribute(attribute, reader, defaultValue);
		}

		Icon IDesktopObjectXmlHelper.ReadIconAttribute(string attribute, XmlReader reader, Icon defaultValue)
		{
			return base.ReadIconAttribute(attribute, reader, defaultValue);
		}

		Image IDesktopObjectXmlHelper.ReadImageAttribute(string attribute, XmlReader reader, Image defaultValue)
		{
			return base.ReadImageAttribute(attribute, reader, defaultValue);
		}

		Color IDesktopObjectXmlHelper.ReadColorAttribute(string attribute, XmlReader reader, Color defaultValue)
		{
			return base.ReadColorAttribute(attribute, reader, defaultValue);
		}

		BorderStyle IDesktopObjectXmlHelper.ReadBorderStyleAttribute(string attribute, XmlReader reader, BorderStyle defaultValue)
		{
			return base.ReadBorderStyleAttribute(attribute, reader, defaultValue);
		}

		Keys IDesktopObjectXmlHelper.ReadKeyCode(string attribute, XmlReader reader, Keys defaultValue)
		{
			// Key codes and keystroke filtering are both read by base methods. This class adds no
			// conversion of its own for them.
			return base.ReadKeyCode(attribute, reader, defaultValue);
		}

		bool IDesktopObjectXmlHelper.ReadFilterKeyStroke(string attribute, XmlReader reader, bool defaultValue)
		{
			return base.ReadFilterKeyStroke(attribute, reader, defaultValue);
		}

		System.Uri IDesktopObjectXmlHelper.ReadUriAttribute(string attribute, XmlReader reader, System.Uri defaultValue)
		{
			return base.ReadUriAttribute(attribute, reader, defaultValue);
		}

		Font IDesktopObjectXmlHelper.ReadFont(XmlReader reader, string label, Font defaultValue)
		{
			// The parameter order differs here: reader comes first, then label, then the default.
			// The base call keeps that order.
			return base.ReadFont(reader, label, defaultValue);
		}

		object IDesktopObjectXmlHelper.ReadTypeFromXml(string attribute, XmlReader reader, object defaultValue)
		{
			// This forwards to the base ReadTypeFromXml, which returns an object. That differs
			// from ReadTypeAttribute above, which resolves a System.Type itself.
			return base.ReadTypeFromXml(attribute, reader, defaultValue);
		}
		
		//**************************************************************
		#endregion // IDesktopObjectXmlHelper Members
		//**************************************************************
	}
}
