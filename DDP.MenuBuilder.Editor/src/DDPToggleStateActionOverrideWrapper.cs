/*
 * Applies toggled-state overrides read from override XML to the wrapped ToggleStateAction, then
 * lets the base wrapper apply its own overrides. Each ToggledIcon, ToggledImage,
 * ToggledMultiLineText or ToggledText child element updates the matching resource item on the
 * action. Elements that are absent leave their resource untouched. Each setter reads the optional
 * Token, Assembly and BaseName attributes plus a constant value, ConstantImage or ConstantText.
 * Missing attributes default to empty, and the values go to UpdateResourceItem together with the
 * target resource item.
 */
using System.Xml;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPToggleStateActionOverrideWrapper : DDPActionOverrideWrapper
	{
		public DDPToggleStateActionOverrideWrapper(XmlNode overrideInfo)
			: base(overrideInfo) {}

		protected override void ApplyOverrides()
		{
			// SelectSingleNode returns the first child with this exact, case-sensitive name, or
			// null.
			XmlNode toggledIconInfo = overrideInfo.SelectSingleNode("ToggledIcon");
			XmlNode toggledImageInfo = overrideInfo.SelectSingleNode("ToggledImage");
			XmlNode toggledMultilineTextInfo = overrideInfo.SelectSingleNode("ToggledMultiLineText");
			XmlNode toggledTextInfo = overrideInfo.SelectSingleNode("ToggledText");
			if (toggledIconInfo != null)
				SetToggledIcon(toggledIconInfo);

			if (toggledImageInfo != null)
				SetToggledImage(toggledImageInfo);

			if (toggledMultilineTextInfo != null)
				SetToggledMultilineText(toggledMultilineTextInfo);

			if (toggledTextInfo != null)
				SetToggledText(toggledTextInfo);
			// The base overrides run after the toggled ones.
			base.ApplyOverrides();
		}

		protected void SetToggledIcon(XmlNode toggledIconInfo)
		{
			// The wrapped action is expected to be a ToggleStateAction; otherwise "as" gives null
			// and reading ToggledIcon below throws.
			ToggleStateAction action = this.action as ToggleStateAction;
			string token = string.Empty;
			string baseName = string.Empty;
			string assembly = string.Empty;
			string constantImage = string.Empty;
			if (toggledIconInfo.Attributes["Token"] != null)
				token = toggledIconInfo.Attributes["Token"].Value;
			if (toggledIconInfo.Attributes["Assembly"] != null)
				assembly = toggledIconInfo.Attributes["Assembly"].Value;
			if (toggledIconInfo.Attributes["BaseName"] != null)
				baseName = toggledIconInfo.Attributes["BaseName"].Value;
			if (toggledIconInfo.Attributes["ConstantImage"] != null)
				constantImage = toggledIconInfo.Attributes["ConstantImage"].Value;

			System.Drawing.Icon constantImageIcon = null;
			// An icon is decoded only when ConstantImage is non-empty; otherwise null is passed
			// and the item depends on the assembly, base name and token.
			if (constantImage != string.Empty)
				constantImageIcon = GetIcon(constantImage);

			// Image items pass an empty constant text; text items pass a null image.
			UpdateResourceItem(constantImageIcon, string.Empty,
				assembly, baseName, token, action.ToggledIcon);
		}

		protected void SetToggledImage(XmlNode toggledImageInfo)
		{
			ToggleStateAction action = this.action as ToggleStateAction;
			string token = string.Empty;
			string baseName = string.Empty;
			string assembly = string.Empty;
			string constantImage = string.Empty;
			if (toggledImageInfo.Attributes["Token"] != null)
				token = toggledImageInfo.Attributes["Token"].Value;
			if (toggledImageInfo.Attributes["Assembly"] != null)
				assembly = toggledImageInfo.Attributes["Assembly"].Value;
			if (toggledImageInfo.Attributes["BaseName"] != null)
				baseName = toggledImageInfo.Attributes["BaseName"].Value;
			if (toggledImageInfo.Attributes["ConstantImage"] != null)
				constantImage = toggledImageInfo.Attributes["ConstantImage"].Value;

			System.Drawing.Image constantImageImage = null;
			if (constantImage != string.Empty)
				constantImageImage = GetImage(constantImage);

			UpdateResourceItem(constantImageImage, string.Empty,
				assembly, baseName, token, action.ToggledImage);
		}

		protected void SetToggledMultilineText(XmlNode toggledMultilineTextInfo)
		{
			ToggleStateAction action = this.action as ToggleStateAction;
			string token = string.Empty;
			string baseName = string.Empty;
			string assembly = string.Empty;
			string constantText = string.Empty;
			if (toggledMultilineTextInfo.Attributes["Token"] != null)
				token = toggledMultilineTextInfo.Attributes["Token"].Value;
			if (toggledMultilineTextInfo.Attributes["Assembly"] != null)
				assembly = toggledMultilineTextInfo.Attributes["Assembly"].Value;
			if (toggledMultilineTextInfo.Attributes["BaseName"] != null)
				baseName = toggledMultilineTextInfo.Attributes["BaseName"].Value;
			if (toggledMultilineTextInfo.Attributes["ConstantText"] != null)
				constantText = toggledMultilineTextInfo.Attributes["ConstantText"].Value;

			// Example: <ToggledMultiLineText Token="T" ConstantText="On"/> passes null, "On", "",
			// "" and "T" with ToggledMultilineText.
			UpdateResourceItem(null, constantText,
				assembly, baseName, token, action.ToggledMultilineText);
		}

		protected void SetToggledText(XmlNode toggledTextInfo)
		{
			ToggleStateAction action = this.action as ToggleStateAction;
			string token = string.Empty;
			string baseName = string.Empty;
			string assembly = string.Empty;
			string constantText = string.Empty;
			if (toggledTextInfo.Attributes["Token"] != null)
				token = toggledTextInfo.Attributes["Token"].Value;
			if (toggledTextInfo.Attributes["Assembly"] != null)
				assembly = toggledTextInfo.Attributes["Assembly"].Value;
			if (toggledTextInfo.Attributes["BaseName"] != null)
				baseName = toggledTextInfo.Attributes["BaseName"].Value;
			if (toggledTextInfo.Attributes["ConstantText"] != null)
				constantText = toggledTextInfo.Attributes["ConstantText"].Value;

			// Same flow as the multiline setter, but the result goes to the action's ToggledText
			// item.
			UpdateResourceItem(null, constantText,
				assembly, baseName, token, action.ToggledText);
		}
	}
}
