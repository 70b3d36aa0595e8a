/*
 * Turns configuration text into desktop enum values, and GUID text into a Command fetched from the
 * shared CommandManager. Each enum converter is a switch on exact, case-sensitive text whose
 * default branch supplies a fallback, so null, empty, misspelled or differently cased input
 * returns that fallback instead of failing. StringToCommand is the one converter that can throw,
 * because it parses its input as a Guid first.
 */
using System;
using System.Resources;

using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Windows;

using Callalor.DDP.FoundationObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.FoundationObjects.Commands;
using Callalor.DDP.DesktopObjects.Statusbar;

namespace Callalor.DDP.DesktopObjects
{
	//
	//Helper class for internal type conversions
	//
	internal class DesktopConvert
	{
		public static ActionViewStyle StringToActionViewStyle(string valueToConvert) 
		{
			// The text "TextOnly" yields TextOnlyAlways, not a member of the same name; the
			// explicit "Default" case returns the same value the default branch would.
			switch (valueToConvert)
			{
				case "TextOnly":
					return ActionViewStyle.TextOnlyAlways;
				case "ImageAndText":
					return ActionViewStyle.ImageAndText;
				case "Default":
					return ActionViewStyle.Default;
				default:
					return ActionViewStyle.Default;
			}
		}

		public static StatusbarPanelAutoSize StringToStatusbarPanelAutoSize(string valueToConvert) 
		{
			switch (valueToConvert)
			{
				case "Contents":
					return StatusbarPanelAutoSize.Contents;
				case "Percentage":
					return StatusbarPanelAutoSize.Percentage;
				case "Spring":
					return StatusbarPanelAutoSize.Spring;
				case "None":
					return StatusbarPanelAutoSize.None;
				default:
					return StatusbarPanelAutoSize.None;
			}
		}

		public static StatusbarPanelAlignment StringToStatusbarPanelAlignment(string valueToConvert) 
		{
			switch (valueToConvert)
			{
				// Both spellings reach Centre; "Left" has no case and arrives at Left through the
				// default, as does "left" in lower case.
				case "Center":
				case "Centre":
					return StatusbarPanelAlignment.Centre;
				case "Right":
					return StatusbarPanelAlignment.Right;
				default:
					return StatusbarPanelAlignment.Left;
			}
		}

		public static ModalDialogLayoutStyle StringToModalDialogStyle(string valueToConvert) 
		{
			switch (valueToConvert)
			{
				case "Right":
					return ModalDialogLayoutStyle.Right;
				default:
					return ModalDialogLayoutStyle.Bottom;
			}
		}
	
		public static ModalDialogButtons StringToModalDialogButtons(string valueToConvert) 
		{
			// Only exact casing matches: "Ok" gives Ok, but "OK" falls to OkCancel, the same
			// result as the text "OkCancel", which has no case of its own.
			switch (valueToConvert)
			{
                case "AbortRetryIgnore":
					return ModalDialogButtons.AbortRetryIgnore;
				case "Ok":
					return ModalDialogButtons.Ok;
				case "RetryCancel":
					return ModalDialogButtons.RetryCancel;
                case "YesNo":
					return ModalDialogButtons.YesNo;
                case "YesNoCancel":
					return ModalDialogButtons.YesNoCancel;
				default:
					//Default: Ok/Cancel
					return ModalDialogButtons.OkCancel;
			}
		}

		public static ToolbarPosition StringToToolbarPosition(string valueToConvert) 
		{
			switch (valueToConvert)
			{
				case "Top":
					return ToolbarPosition.Top;
				case "Bottom":
					return ToolbarPosition.Bottom;
				case "Left":
					return ToolbarPosition.Left;
				case "Right":
					return ToolbarPosition.Right;
				default:
					return ToolbarPosition.None;
			}
		}

		public static ToolWindowState StringToToolWindowState(string valueToConvert) 
		{
			switch (valueToConvert)
			{
				case "Dockable":
					return ToolWindowState.Dockable;
				default:
					//Default: Floating
					return ToolWindowState.Floating;
			}
		}

		/// <summary>
		/// There is no "Floating" case; that text, like any unmatched value, reaches Floating
		/// through the default.
		/// </summary>
		public static ToolWindowDefaultPosition StringToToolWindowDefaultPosition(string valueToConvert) 
		{
			switch (valueToConvert)
			{
				case "DesktopDefault":
					return ToolWindowDefaultPosition.DesktopDefault;
				case "Bottom":
					return ToolWindowDefaultPosition.Bottom;
				case "Top":
					return ToolWindowDefaultPosition.Top;
				case "Left":
					return ToolWindowDefaultPosition.Left;
				case "Right":
					return ToolWindowDefaultPosition.Right;
				default:
					//Default: Floating
					return ToolWindowDefaultPosition.Floating;
			}
		}

		/// <summary>
		/// new Guid throws for null or for text it cannot parse, so QueryCommand only runs on valid
		/// GUID text. Bare hex digits, hyphenated groups or braced text in any letter case are all
		/// rewritten by format "B" to lowercase hyphenated digits inside braces, so differently
		/// written forms of one GUID reach QueryCommand as the same string.
		/// </summary>
		public static Command StringToCommand(string valueToConvert)
		{
			//Format string into .NET conform representation
			valueToConvert = new Guid(valueToConvert).ToString("B");

			return CommandManager.GetInstance().QueryCommand(valueToConvert);
		}

		/// <summary>
		/// Any text other than the two matched values, including "Simple", yields Simple.
		/// </summary>
		public static DropDownListStyle StringToDropDownListStyle(string valueToConvert) 
		{
			switch (valueToConvert)
			{
				case "DropDownList":
					return DropDownListStyle.DropDownList;
				case "DropDown":
					return DropDownListStyle.DropDown;
				default:
					return DropDownListStyle.Simple;
			}
		}

	}
}
