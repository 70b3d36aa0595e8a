/*
 * Applies overrides described by an XML node to the icons, image and texts of an Action, once an
 * object with the node's guid reaches the global object manager. The constructor stores the node
 * and subscribes by guid. The handler then captures the action and runs ApplyOverrides, which
 * dispatches each known child element to a setter. Every setter reads Token, Assembly, BaseName
 * and a constant attribute, then passes them to UpdateResourceItem. That method either stores a
 * constant value or points the resource at a new assembly description registered in the editor's
 * desktop object pool.
 */
using System;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Resources;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using Callalor.DDP.FoundationObjects.GlobalObjects;
using Callalor.DDP.DDPMenuEditor.ImageHelper;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;


namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// Subclasses can override ApplyOverrides to change which child elements are handled, while
	/// reusing the protected setters and UpdateResourceItem.
	/// </summary>
	public class DDPActionOverrideWrapper
	{
		#region members

		/// <summary>
		/// Null until ObjectAddedHandler runs; every setter dereferences it, so setters must not be
		/// called before an object has been received.
		/// </summary>
		protected Action action;
		/// <summary>
		/// Taken from the override node's guid attribute and used as the observer key.
		/// </summary>
		protected string guid;
		/// <summary>
		/// Holds the child elements (DisabledIcon, Icon, and so on) whose attributes describe each
		/// override.
		/// </summary>
		protected XmlNode overrideInfo;

		#endregion // members

		#region constructors
		
		public DDPActionOverrideWrapper(XmlNode overrideInfo)
		{
			this.overrideInfo = overrideInfo;
			// The guid attribute is read without a null check, so the node must carry it.
			guid = overrideInfo.Attributes["guid"].Value;
			// With an empty guid no observer is registered, so these overrides are never applied
			// through this class.
			if (guid != string.Empty)
				GlobalObjectManager.GetInstance().AddObserver(
					new GlobalObjectManager.ObjectAddedRemovedHandler(ObjectAddedHandler), guid);
		}

		#endregion // constructors

		#region eventmethods

		/// <summary>
		/// Runs each time the manager reports the observed object, so overrides are reapplied to
		/// whatever object arrives.
		/// </summary>
		private void ObjectAddedHandler(Object sender, ObjectAddedRemovedArgs args)
		{
			// The "as" cast gives null when the object is not an Action, and the setters then fail
			// on this.action.
			action = args.Object as Action;
			ApplyOverrides();
		}
		#endregion // eventmethods

		/// <summary>
		/// Element names are matched case-sensitively, so the multiline text must be written as
		/// MultiLineText; elements that are absent are skipped.
		/// </summary>
		protected virtual void ApplyOverrides()
		{
			// DisabledIcon
            XmlNode disabledIconOverride = overrideInfo.SelectSingleNode("DisabledIcon");

			// Icon
			XmlNode iconOverride = overrideInfo.SelectSingleNode("Icon");
			
			// Image
			XmlNode imageOverride = overrideInfo.SelectSingleNode("Image");

			// MultilineText
			XmlNode multilineTextOverride = overrideInfo.SelectSingleNode("MultiLineText");

			// Text
			XmlNode textOverride = overrideInfo.SelectSingleNode("Text");

			// ToolTipText
			XmlNode toolTipTextOverrideInfo = overrideInfo.SelectSingleNode("ToolTipText");
			
			// Description
			XmlNode descriptionOverride = overrideInfo.SelectSingleNode("Description");

			// do overrides
			if (disabledIconOverride != null)
			{
				// Each present override is applied in a fixed order, and each targets a different
				// resource item of the action.
				SetDisabledIcon(disabledIconOverride);
			}
			if (iconOverride != null)
			{
				SetIcon(iconOverride);
			}
			if (imageOverride != null)
			{
				SetImage(imageOverride);
			}
			if (multilineTextOverride != null)
			{
				SetMultiLineText(multilineTextOverride);
			}
			if (textOverride != null)
			{
				SetText(textOverride);
			}
			if (toolTipTextOverrideInfo != null)
			{
				SetToolTipText(toolTipTextOverrideInfo);
			}
			if (descriptionOverride != null)
			{
				SetDescription(descriptionOverride);
			}
		}

		/// <summary>
		/// Missing attributes stay empty, and empty values mean "keep or fall back" inside
		/// UpdateResourceItem.
		/// </summary>
		protected void SetDisabledIcon(XmlNode disabledIconInfo)
		{
			// get the attributes of the node
			string token = string.Empty;
			string baseName = string.Empty;
			string assemblyName = string.Empty;
			string constantImage = string.Empty;

			if (disabledIconInfo.Attributes["Token"] != null)
			{
				token = disabledIconInfo.Attributes["Token"].Value;
			}

			if (disabledIconInfo.Attributes["Assembly"] != null)
			{
				assemblyName = disabledIconInfo.Attributes["Assembly"].Value;
			}

			if (disabledIconInfo.Attributes["BaseName"] != null)
			{
				baseName = disabledIconInfo.Attributes["BaseName"].Value;
			}

            if (disabledIconInfo.Attributes["ConstantImage"] != null)
			{
				constantImage = disabledIconInfo.Attributes["ConstantImage"].Value;
			}

			// see if we have a constant item
			Icon constantValue = null;

			// constant value set
			if (constantImage != string.Empty)
			{
				// If deserialisation does not yield an Icon, constantValue stays null and the
				// token and assembly path is used instead.
				constantValue = GetIcon(constantImage);
			}

			// Text is passed as empty so an icon override can never take the constant-string
			// branch.
			UpdateResourceItem(constantValue, string.Empty, assemblyName, baseName, token, this.action.DisabledIcon);
		}

		/// <summary>
		/// Same handling as SetDisabledIcon, applied to the action's main icon.
		/// </summary>
		protected void SetIcon(XmlNode iconInfo)
		{
			// get the attributes of the node
			string token = string.Empty;
			string baseName = string.Empty;
			string assemblyName = string.Empty;
			string constantImage = string.Empty;

			if (iconInfo.Attributes["Token"] != null)
			{
				token = iconInfo.Attributes["Token"].Value;
			}

			if (iconInfo.Attributes["Assembly"] != null)
			{
				assemblyName = iconInfo.Attributes["Assembly"].Value;
			}

			if (iconInfo.Attributes["BaseName"] != null)
			{
				baseName = iconInfo.Attributes["BaseName"].Value;
			}

			if (iconInfo.Attributes["ConstantImage"] != null)
			{
				constantImage = iconInfo.Attributes["ConstantImage"].Value;
			}

			// see if we have a constant item
			Icon constantValue = null;

			// constant value set
			if (constantImage != string.Empty)
			{
				constantValue = GetIcon(constantImage);
			}

			UpdateResourceItem(constantValue, string.Empty, assemblyName, baseName, token, this.action.Icon);
		}

		/// <summary>
		/// Same pattern as the icon setters, but ConstantImage is deserialised as an Image for the
		/// action's Image resource.
		/// </summary>
		protected void SetImage(XmlNode imageInfo)
		{
			// get the attributes of the node
			string token = string.Empty;
			string baseName = string.Empty;
			string assemblyName = string.Empty;
			string constantImage = string.Empty;

			if (imageInfo.Attributes["Token"] != null)
			{
				token = imageInfo.Attributes["Token"].Value;
			}

			if (imageInfo.Attributes["Assembly"] != null)
			{
				assemblyName = imageInfo.Attributes["Assembly"].Value;
			}

			if (imageInfo.Attributes["BaseName"] != null)
			{
				baseName = imageInfo.Attributes["BaseName"].Value;
			}

			if (imageInfo.Attributes["ConstantImage"] != null)
			{
				constantImage = imageInfo.Attributes["ConstantImage"].Value;
			}

			// see if we have a constant image
			Image constantValue = null;

			// constant value set
			if (constantImage != string.Empty)
			{
				constantValue = GetImage(constantImage);
			}

			UpdateResourceItem(constantValue, string.Empty, assemblyName, baseName, token, this.action.Image);
		}

		/// <summary>
		/// Text overrides pass a null image, so ConstantText wins when non-empty; otherwise the
		/// token and assembly path is taken.
		/// </summary>
		protected void SetMultiLineText(XmlNode multilineTextInfo)
		{
			// get the attributes of the node
			string token = string.Empty;
			string baseName = string.Empty;
			string assemblyName = string.Empty;
			string constantText = string.Empty;

			if (multilineTextInfo.Attributes["Token"] != null)
			{
				token = multilineTextInfo.Attributes["Token"].Value;
			}

			if (multilineTextInfo.Attributes["Assembly"] != null)
			{
				assemblyName = multilineTextInfo.Attributes["Assembly"].Value;
			}

			if (multilineTextInfo.Attributes["BaseName"] != null)
			{
				baseName = multilineTextInfo.Attributes["BaseName"].Value;
			}

			if (multilineTextInfo.Attributes["ConstantText"] != null)
			{
				constantText = multilineTextInfo.Attributes["ConstantText"].Value;
			}

			UpdateResourceItem(null, constantText, assemblyName, baseName, token, this.action.MultilineText);
		}

		/// <summary>
		/// Same as SetMultiLineText, targeting the action's Text resource.
		/// </summary>
		protected void SetText(XmlNode textInfo)
		{
			// get the attributes of the node
			string token = string.Empty;
			string baseName = string.Empty;
			string assemblyName = string.Empty;
			string constantText = string.Empty;

			if (textInfo.Attributes["Token"] != null)
			{
				token = textInfo.Attributes["Token"].Value;
			}

			if (textInfo.Attributes["Assembly"] != null)
			{
				assemblyName = textInfo.Attributes["Assembly"].Value;
			}

			if (textInfo.Attributes["BaseName"] != null)
			{
				baseName = textInfo.Attributes["BaseName"].Value;
			}

			if (textInfo.Attributes["ConstantText"] != null)
			{
				constantText = textInfo.Attributes["ConstantText"].Value;
			}

			UpdateResourceItem(null, constantText, assemblyName, baseName, token, this.action.Text);
		}

		/// <summary>
		/// Same as SetMultiLineText, targeting the tooltip resource.
		/// </summary>
		protected void SetToolTipText(XmlNode toolTipInfo)
		{
			// get the attributes of the node
			string token = string.Empty;
			string baseName = string.Empty;
			string assemblyName = string.Empty;
			string constantText = string.Empty;

			if (toolTipInfo.Attributes["Token"] != null)
			{
				token = toolTipInfo.Attributes["Token"].Value;
			}

			if (toolTipInfo.Attributes["Assembly"] != null)
			{
				assemblyName = toolTipInfo.Attributes["Assembly"].Value;
			}

			if (toolTipInfo.Attributes["BaseName"] != null)
			{
				baseName = toolTipInfo.Attributes["BaseName"].Value;
			}

			if (toolTipInfo.Attributes["ConstantText"] != null)
			{
				constantText = toolTipInfo.Attributes["ConstantText"].Value;
			}

			UpdateResourceItem(null, constantText, assemblyName, baseName, token, action.ToolTipText);
		}

		/// <summary>
		/// Same as SetMultiLineText, targeting the description resource.
		/// </summary>
		protected void SetDescription(XmlNode descriptionInfo)
		{
			// get the attributes of the node
			string token = string.Empty;
			string baseName = string.Empty;
			string assemblyName = string.Empty;
			string constantText = string.Empty;

			if (descriptionInfo.Attributes["Token"] != null)
			{
				token = descriptionInfo.Attributes["Token"].Value;
			}

			if (descriptionInfo.Attributes["Assembly"] != null)
			{
				assemblyName = descriptionInfo.Attributes["Assembly"].Value;
			}

			if (descriptionInfo.Attributes["BaseName"] != null)
			{
				baseName = descriptionInfo.Attributes["BaseName"].Value;
			}

			if (descriptionInfo.Attributes["ConstantText"] != null)
			{
				constantText = descriptionInfo.Attributes["ConstantText"].Value;
			}

			UpdateResourceItem(null, constantText, assemblyName, baseName, token, action.Description);
		}

		/// <summary>
		/// Returns null when the deserialised object is not an Icon.
		/// </summary>
		protected Icon GetIcon(string serialisedIcon)
		{
			return ImageHelper.ImageHelper.DeserialiseImage(serialisedIcon, typeof(Icon)) as Icon;
		}

		/// <summary>
		/// Returns null when the deserialised object is not an Image.
		/// </summary>
		protected Image GetImage(string serialisedImage)
		{
			return ImageHelper.ImageHelper.DeserialiseImage(serialisedImage, typeof(Image)) as Image;
		}

		/// <summary>
		/// Precedence is constant image, then constant text, then token and assembly. The item must
		/// be the matching subtype (ResourceIcon, ResourceImage or ResourceString) for the constant
		/// branches' casts.
		/// </summary>
		protected void UpdateResourceItem(object image, string constantText, string assemblyName, string baseName,
			string token, ResourceItem item)
		{
			if (image != null)			// constant image
			{
				// The exact type check sends an Icon to ResourceIcon; any other Image, such as a
				// Bitmap, goes to ResourceImage.
				if (image.GetType() == typeof(Icon))
				{
					((ResourceIcon)item).ConstantIcon = (image as Icon);
				}
				else
				{
					((ResourceImage)item).ConstantImage = (image as Image);
				}
			}
			else if (constantText != string.Empty)		// constant string
			{										
				((ResourceString)item).ConstantText = constantText;
			}
			else										// token based
			{
                // An empty token keeps the item's current token, so an override can change only
                // the assembly or base name.
                if (token != string.Empty)
                {
                    item.Token = token;
                }
                string orgBasename = string.Empty;
                string orgAssemblyName = string.Empty;

                // The existing reference is cast to AssemblyResourceDescription, so a reference of
                // another type throws here.
                if (item.ResourceDescription.Reference != null)
                {
                    orgAssemblyName = ((AssemblyResourceDescription)item.ResourceDescription.Reference).Assembly;
                    orgBasename = ((AssemblyResourceDescription)item.ResourceDescription.Reference).BaseName;
                }
                // get the base name and the assembly name
                AssemblyResourceDescription desc = DDPMenuEditorManager.GetInstance().DesktopObjectPool.NewAssemblyResourceDescription();
				// Each field falls back to the original value when empty; for example Token="T",
				// BaseName="B" and no Assembly keeps the old assembly, sets base name B and sets
				// token T.
				if (assemblyName != string.Empty)
                {
					desc.Assembly = assemblyName;
				}
                else
                {
                    desc.Assembly = orgAssemblyName;
                }
				if (baseName != string.Empty)
                {
					desc.BaseName = baseName;
				}
                else
                {
                    desc.BaseName = orgBasename;
                }
				// add it to the desktop object pool
				try
                {
					// Any exception from adding or linking is swallowed; if Add throws, the item
					// keeps its old description even though its token may already have changed.
					DDPMenuEditorManager.GetInstance().DesktopObjectPool.ResourceDescriptions.Add(desc);
					item.ResourceDescription.SetByObject(desc);
				}
                catch
                {
				}
			}
		}
	}
}
