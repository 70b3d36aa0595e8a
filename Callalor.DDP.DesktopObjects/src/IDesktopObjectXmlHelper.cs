using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

using Callalor.DDP.XmlHelper;
using Callalor.DDP.FoundationObjects.Commands;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.DesktopObjects.References;

namespace Callalor.DDP.DesktopObjects
{
	// Summary:
	//     Any class which implements this interface can be used to read and write
	//     attributes and elements from and to Xml stream and, as a result,
	//     be used in the DDP framework. This interface also implies
	//     support for reading and writing DesktopObject specialized parameters
	//     not present in IXmlHelper.
	public interface IDesktopObjectXmlHelper : IXmlHelper
	{
        // Summary:
        //     Reads an ActionViewStyle attribute from the current position of the XmlReader.
        //     If the attribute cannot be found the supplied default value will be returned.
        //
        // Returns:
        //     The ActionViewStyle attribute value that was read by the reader.
        ActionViewStyle ReadActionViewStyle(string attribute, XmlReader reader, ActionViewStyle defaultValue);

        // Summary:
        //     Writes an ActionViewStyle attribute to the current position of the xmlWriter.
        void WriteActionViewStyleAttribute(string attribute, XmlWriter xmlWriter, ActionViewStyle valueToWrite);

        // Summary:
		//     Writes a ToolbarPosition attribute to the current position of the xmlWriter.
		void WriteToolbarPositionAttribute( string attribute, XmlWriter xmlWriter, ToolbarPosition valueToWrite );

        // Summary:
        //     Reads a StatusbarPanelAutoSize attribute from the current position of the XmlReader.
        //     If the attribute cannot be found the supplied default value will be returned.
        //
        // Returns:
        //     The StatusbarPanelAutoSize attribute value that was read by the reader.
        StatusbarPanelAutoSize ReadStatusbarAutosizeAttribute(string attribute, XmlReader reader, StatusbarPanelAutoSize defaultValue);

        // Summary:
        //     Reads a StatusbarPanelAlignment attribute from the current position of the XmlReader.
        //     If the attribute cannot be found the supplied default value will be returned.
        //
        // Returns:
        //     The StatusbarPanelAlignment attribute value that was read by the reader.
        StatusbarPanelAlignment ReadAlignmentAttribute(string attribute, XmlReader reader, StatusbarPanelAlignment defaultValue);

        // Summary:
        //     Reads a DesktopObjectReferenceInfo element from the current position of
        //     the XmlReader. If the attribute cannot be found the supplied default value
        //     will be returned.
        //
        // Returns:
        //     The DesktopObjectReferenceInfo element that was read by the reader.
        DesktopObjectReferenceInfo ReadDesktopObjectReferenceInfo(XmlReader reader, DesktopObjectReferenceInfo defaultValue, DesktopObjectReference owner);

        // Summary:
        //     Reads a ModalDialogLayoutStyle attribute from the current position of
        //     the XmlReader. If the attribute cannot be found the supplied default value
        //     will be returned.
        //
        // Returns:
        //     The ModalDialogLayoutStyle attribute value that was read by the reader.
        ModalDialogLayoutStyle ReadModalDialogLayoutStyle(string attribute, XmlReader reader, ModalDialogLayoutStyle defaultValue);

        // Summary:
        //     Reads a ModalDialogButtonstyle attribute from the current position of
        //     the XmlReader. If the attribute cannot be found the supplied default value
        //     will be returned.
        //
        // Returns:
        //     The ModalDialogButtons attribute value that was read by the reader.
        ModalDialogButtons ReadModalDialogButtons(string attribute, XmlReader reader, ModalDialogButtons defaultValue);

        // Summary:
		//     Reads an ToolbarPosition attribute from the current position of the
	    //     XmlReader. If the attribute cannot be found the supplied default value
        //     will be returned.
        //
        // Returns:
        //     The ToolbarPosition attribute value that was read by the reader.
        ToolbarPosition ReadToolbarPosition(String attribute, XmlReader reader, ToolbarPosition defaultValue);

        // Summary:
		//     Reads a ToolWindowState attribute from the current position of the
		//     XmlReader. If the attribute cannot be found the supplied default value
	    //     will be returned.
        //
        // Returns:
        //     The ToolWindowState value that was the reader.
        ToolWindowState ReadToolWindowState(String attribute, XmlReader reader, ToolWindowState defaultValue);

        // Summary:
		//     Reads a ToolWindowDefaultPosition attribute from the current position of the
		//     XmlReader. If the attribute cannot be found the supplied default value
	    //     will be returned.
        //
        // Returns:
        //     The ToolWindowDefaultPosition value that was the reader.
        ToolWindowDefaultPosition ReadToolWindowDefaultPosition(String attribute, XmlReader reader, ToolWindowDefaultPosition defaultValue);

		// Summary:
		//     Reads a Command attribute from the current position of the XmlReader.
		//     If the attribute cannot be found the supplied default value will be
		//     returned.
		//
		// Returns:
		//     The Command value that was read by the reader.
		Command ReadCommandAttribute(string attribute, XmlReader reader, Command defaultValue);

		// Summary:
		//     Reads a DropDownListStyle attribute from the current position of the
		//     XmlReader. If the attribute cannot be found the supplied default value
		//     will be returned.
		//
		// Returns:
		//     The DropDownListStyle value that was read by the reader.
		DropDownListStyle ReadDropDownListStyle(string attribute, XmlReader reader,
			DropDownListStyle defaultValue);

		// Summary:
		//     Writes a DropDownListStyle attribute to the current position of the xmlWriter.
		void WriteDropDownListStyleAttribute(string attribute, XmlWriter xmlWriter,
			DropDownListStyle valueToWrite);
		
		// Summary:
        //     Reads a Type attribute from the current position of the XmlReader.
        //     If the attribute cannot be found the supplied default value will be
        //     returned.
        //
        // Returns:
        //     The Type value that was read by the reader.
		Type ReadTypeAttribute(string attribute, XmlReader reader, Type defaultValue);

		// Summary:
        //     Reads a Boolean attribute from the current position of the XmlReader.
        //     If the attribute cannot be found the supplied default value will be
        //     returned.
        //
        // Returns:
        //     The Boolean value that was read by the reader.
		bool ReadBooleanAttribute(string attribute, XmlReader reader, bool defaultValue);

		// Summary:
        //     Reads a String attribute from the current position of the XmlReader.
        //     If the attribute cannot be found the supplied default value will be
        //     returned.
        //
        // Returns:
        //     The String value that was read by the reader.
		string ReadStringAttribute(string attribute, XmlReader reader, string defaultValue);

		/// <summary>
		/// Reads a file name attribute from the current position of the XmlReader. If the attribute
		/// cannot be found the supplied default value will be returned.
		/// </summary>
		string ReadFilenameAttribute(string attribute, XmlReader reader, string defaultValue);

		// Summary:
        //     Reads an Integer attribute from the current position of the XmlReader.
        //     If the attribute cannot be found the supplied default value will be
        //     returned.
        //
        // Returns:
        //     The Integer value that was read by the reader.
		int ReadIntegerAttribute(string attribute, XmlReader reader, int defaultValue);

		// Summary:
        //     Reads an Point attribute from the current position of the XmlReader.
        //     If the attribute cannot be found the supplied default value will be
        //     returned.
        //
        // Returns:
        //     The Integer value that was read by the reader.
		Point ReadPointAttribute(string attribute, XmlReader reader, Point defaultValue);

		// Summary:
        //     Reads an Size attribute from the current position of the XmlReader.
        //     If the attribute cannot be found the supplied default value will be
        //     returned.
        //
        // Returns:
        //     The Size value that was read by the reader.
		Size ReadSizeAttribute(string attribute, XmlReader reader, Size defaultValue);

		// Summary:
        //     Reads an Icon attribute from the current position of the XmlReader.
        //     If the attribute cannot be found the supplied default value will be
        //     returned.
        //
        // Returns:
        //     The Icon value that was read by the reader.
		Icon ReadIconAttribute(string attribute, XmlReader reader, Icon defaultValue);
		/// <summary>
		/// Reads an Image attribute from the current position of the XmlReader. If the attribute
		/// cannot be found the supplied default value will be returned.
		/// </summary>
		Image ReadImageAttribute(string attribute, XmlReader reader, Image defaultValue);

		// Summary:
        //     Reads an Color attribute from the current position of the XmlReader.
        //     If the attribute cannot be found the supplied default value will be
        //     returned.
        //
        // Returns:
        //     The Color value that was read by the reader.
		Color ReadColorAttribute(string attribute, XmlReader reader, Color defaultValue);

		// Summary:
        //     Reads an BorderStyle attribute from the current position of the
        //     XmlReader. If the attribute cannot be found the supplied default value
        //     will be returned.
        //
        // Returns:
        //     The BorderStyle value that was read by the reader.
		BorderStyle ReadBorderStyleAttribute(string attribute, XmlReader reader, BorderStyle defaultValue);

		// Summary:
        //     Reads an Keys attribute from the current position of the
        //     XmlReader. If the attribute cannot be found the supplied default value
        //     will be returned.
        //
        // Returns:
        //     The Keys value that was read by the reader.
		Keys ReadKeyCode(string attribute, XmlReader reader, Keys defaultValue);

		// Summary:
        //     Reads an Filter Keystroke attribute from the current position of the
        //     XmlReader. If the attribute cannot be found the supplied default value
        //     will be returned.
        //
        // Returns:
        //     The Keys value that was read by the reader.
		bool ReadFilterKeyStroke (string attribute, XmlReader reader, bool defaultValue);

		/// <summary>
		/// Reads a Uri attribute from the current position of the XmlReader. If the attribute
		/// cannot be found the supplied default value will be returned.
		/// </summary>
		Uri ReadUriAttribute(string attribute, XmlReader reader, Uri defaultValue);
		/// <summary>
		/// Reads a Font named by fontName from the current position of the XmlReader. Unlike the
		/// attribute readers, the name comes after the reader, and the fallback is defaultFont.
		/// </summary>
		Font ReadFont(XmlReader reader, string fontName, Font defaultFont);

		// Summary:
		//     Reads an attribute of any type from the current position of the XmlReader.
		//     It reads the "type" attribute to determine the type to read, where one
		//     of the strings defined as Xml.XmlAttribute.TypeAttribute defines
		//     the type to read.
		//
		// Returns:
		//     The value of the attribute of the type indicated by the "type" attribute.
		object ReadTypeFromXml(string attribute, XmlReader reader, object defaultValue);
	}
}
