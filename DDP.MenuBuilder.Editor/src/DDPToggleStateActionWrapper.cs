/*
 * Presents a ToggleStateAction in the editor's property grid. It shows the action's current state
 * and key as read-only values and adds four wrappers for the toggled-state resources. Create
 * builds these wrappers from the action and routes their override events to the inherited handler
 * before the base setup runs. The two override-info methods concatenate XML fragments from the
 * inherited resource items and the toggled ones, and they return an empty string when nothing
 * qualifies. Destroy tears down the toggled wrappers and then calls the base.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// Shows a ToggleStateAction in the property grid and adds its four toggled-state resources to
	/// the base set.
	/// </summary>
	public class DDPToggleStateActionWrapper : DDPActionWrapper
	{
		[DDPMenuEditorCategory("Behavior")]
		[DDPMenuEditorDescription("The current state of the ToggleStateAction.")]
		public bool CurrentState
		{
			// The hard cast assumes wrappedObject holds a ToggleStateAction. If it holds another
			// type, this getter throws InvalidCastException.
			get { return ((ToggleStateAction) wrappedObject).CurrentState; }
		}

		[DDPMenuEditorCategory("Behavior")]
		[DDPMenuEditorDescription("The KeyStroke which can be pressed to invoke the Action.")]
		public Keys Key
		{
			// The action's Key member is itself an object; its inner Key gives the Keys value.
			// There is no setter, so the grid shows this property as read-only.
			get { return((ToggleStateAction) this.wrappedObject).Key.Key;}
		}

		/// <summary>
		/// Like the other three toggled fields, this stays null until Create assigns it.
		/// </summary>
		private ResourceItemWrapper toggledIcon;

		[DDPMenuEditorCategory("Appearance")]
		[DDPMenuEditorDescription("The Icon used to represent the ToggleStateAction when the CurrentState is True.")]
		public ResourceItemWrapper ToggledIcon
		{
			get { return toggledIcon; }
			set { toggledIcon = value; }
		}

		private ResourceItemWrapper toggledImage;

		[DDPMenuEditorCategory("Appearance")]
		[DDPMenuEditorDescription("The Image used to represent the ToggleStateAction when the CurrentState is True.")]
		public ResourceItemWrapper ToggledImage
		{
			get { return toggledImage; }
			set { toggledImage = value; }
		}

		private ResourceItemWrapper toggledMultiLineText;

		[DDPMenuEditorCategory("Appearance")]
		[DDPMenuEditorDescription("The MultilineText used to represent the ToggleStateAction when the CurrentState is True.")]
		public ResourceItemWrapper ToggledMultiLineText
		{
			get { return toggledMultiLineText; }
			set { toggledMultiLineText = value; }
		}

		private ResourceItemWrapper toggledText;

		[DDPMenuEditorCategory("Appearance")]
		[DDPMenuEditorDescription("The Text used to represent the ToggleStateAction when the CurrentState is True.")]
		public ResourceItemWrapper ToggledText
		{
			get { return toggledText; }
			set { toggledText = value; }
		}

		public DDPToggleStateActionWrapper(ToggleStateAction wrappedToggleStateAction) : base(wrappedToggleStateAction)
		{
		}

		/// <summary>
		/// The toggled wrappers are null until Create runs. GetOverrideInfo, GetInvalidOverrideInfo
		/// and Destroy dereference them, so Create must come first. They are built before
		/// base.Create runs.
		/// </summary>
		public override void Create(TreeNode parentNode)
		{
			// The as cast yields null for any other type, and the next line then throws
			// NullReferenceException when it reads ToggledIcon.
			ToggleStateAction action = this.wrappedObject as ToggleStateAction;
			this.toggledIcon = new ResourceItemWrapper(action.ToggledIcon, this);
			this.toggledImage = new ResourceItemWrapper(action.ToggledImage, this);
			this.toggledMultiLineText = new ResourceItemWrapper(action.ToggledMultilineText, this);
			this.toggledText = new ResourceItemWrapper(action.ToggledText, this);

			// Overrides of the toggled items go to the same handler as the base resource items.
			this.toggledIcon.PropertyOverridden += new System.EventHandler(this.ResourceItemOverriddenEventHandler);
			this.toggledImage.PropertyOverridden += new System.EventHandler(this.ResourceItemOverriddenEventHandler);
			this.toggledMultiLineText.PropertyOverridden += new System.EventHandler(this.ResourceItemOverriddenEventHandler);
			this.toggledText.PropertyOverridden += new System.EventHandler(this.ResourceItemOverriddenEventHandler);
			base.Create(parentNode);
		}

		// interface method
		public override string GetOverrideInfo()
		{
			// The opening tag embeds the GUID. For example, with GUID abc and only toggledText
			// overridden, the result is "<ToggleStateAction guid='abc'>" followed by toggledText's
			// fragment and then "</ToggleStateAction>".
			string result = "<ToggleStateAction guid='"
				+ GUID
				+ "'>";

			// Fragments are appended in this fixed order: the seven inherited items first, then
			// the four toggled ones. The output keeps that order whatever order the overrides were
			// made in.
			if (icon.Overridden)
				result += icon.GetOverrideInfo();
			if (disabledIcon.Overridden)
				result += disabledIcon.GetOverrideInfo();
			if (image.Overridden)
				result += image.GetOverrideInfo();
			if (multiLineText.Overridden)
				result += multiLineText.GetOverrideInfo();
			if (text.Overridden)
				result += text.GetOverrideInfo();
			if (toolTipText.Overridden)
				result += toolTipText.GetOverrideInfo();
			if (description.Overridden)
				result += description.GetOverrideInfo();
			if (toggledIcon.Overridden)
				result += toggledIcon.GetOverrideInfo();
			if (toggledImage.Overridden)
				result += toggledImage.GetOverrideInfo();
			if (toggledMultiLineText.Overridden)
				result += toggledMultiLineText.GetOverrideInfo();
			if (toggledText.Overridden)
				result += toggledText.GetOverrideInfo();
			// If the result still equals the bare opening tag, no item was appended.
			if (result == "<ToggleStateAction guid='"
				+ GUID
				+ "'>")
				return string.Empty;
			else
			{
				// The closing tag is added only when at least one fragment was appended, so the
				// caller never receives a bare open and close pair.
				result += "</ToggleStateAction>";
				return result;
			}
		}

		/// <summary>
		/// Same layout as GetOverrideInfo, but includes only items that are overridden and have an
		/// override error.
		/// </summary>
		public override string GetInvalidOverrideInfo()
		{
			string result = "<ToggleStateAction guid='"
				+ GUID
				+ "'>";

			// Both tests must pass. An item that reports an error but is not overridden is left
			// out.
			if (icon.Overridden && icon.HasOverrideError)
				result += icon.GetOverrideInfo();
			if (disabledIcon.Overridden && disabledIcon.HasOverrideError)
				result += disabledIcon.GetOverrideInfo();
			if (image.Overridden && image.HasOverrideError)
				result += image.GetOverrideInfo();
			if (multiLineText.Overridden && multiLineText.HasOverrideError)
				result += multiLineText.GetOverrideInfo();
			if (text.Overridden && text.HasOverrideError)
				result += text.GetOverrideInfo();
			if (toolTipText.Overridden && toolTipText.HasOverrideError)
				result += toolTipText.GetOverrideInfo();
			if (description.Overridden && description.HasOverrideError)
				result += description.GetOverrideInfo();
			if (toggledIcon.Overridden && toggledIcon.HasOverrideError)
				result += toggledIcon.GetOverrideInfo();
			if (toggledImage.Overridden && toggledImage.HasOverrideError)
				result += toggledImage.GetOverrideInfo();
			if (toggledMultiLineText.Overridden && toggledMultiLineText.HasOverrideError)
				result += toggledMultiLineText.GetOverrideInfo();
			if (toggledText.Overridden && toggledText.HasOverrideError)
				result += toggledText.GetOverrideInfo();

			// The method returns empty when no overridden item has an error, even if other items
			// are overridden. So an empty result here does not mean GetOverrideInfo is also empty.
			if (result == "<ToggleStateAction guid='"
				+ GUID
				+ "'>")
				return string.Empty;
			else
			{
				result += "</ToggleStateAction>";
				return result;
			}
		}

		/// <summary>
		/// The toggled wrappers are destroyed before the base tears down the shared ones.
		/// </summary>
		public override void Destroy()
		{
			// Each call dereferences its wrapper, so these four lines fail if Create never ran.
			toggledIcon.Destroy();
			toggledImage.Destroy();
			toggledMultiLineText.Destroy();
			toggledText.Destroy();
			base.Destroy();
		}
	}
}
