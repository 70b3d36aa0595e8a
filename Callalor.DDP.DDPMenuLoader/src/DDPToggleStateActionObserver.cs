/*
 * Observer for toggle-state actions that applies the toggled icon, image, multiline text and text
 * overrides from its XML node, then calls the base ApplyOverrides. ObserveResourceItems hooks the
 * four toggled resource items to the inherited change handler. ApplyOverrides picks which toggled
 * child nodes to read, and the four Set methods read a node's attributes and pass them to
 * UpdateResourceItem. All of them cast the observed action to ToggleStateAction.
 */
using System.Drawing;
using System.Xml;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DDPMenuLoader
{
    public class DDPToggleStateActionObserver : DDPActionObserver
    {
        public DDPToggleStateActionObserver(XmlNode overrideInfo) : base(overrideInfo) { }

        /// <summary>
        /// Subscribes the four toggled resource items to the inherited change handler, then runs
        /// the base method.
        /// </summary>
        protected override void ObserveResourceItems()
        {
            ToggleStateAction toggleStateAction = _action as ToggleStateAction;
            // Observe the changing of the Resources to update the overrides automatically
            toggleStateAction.ToggledIcon.ResourceItemChanged += ResourceItemChangedEventHandler;
            toggleStateAction.ToggledMultilineText.ResourceItemChanged += ResourceItemChangedEventHandler;
            toggleStateAction.ToggledImage.ResourceItemChanged += ResourceItemChangedEventHandler;
            toggleStateAction.ToggledText.ResourceItemChanged += ResourceItemChangedEventHandler;
            base.ObserveResourceItems();
        }

        protected override void ApplyOverrides(ResourceItem resourceItem)
        {
            // Set before any toggled resource item is updated; this method does not reset it.
            _ignoreResourceItemChangeEvents = true;

            XmlNode toggledIconInfo = null;
            XmlNode toggledImageInfo = null;
            XmlNode toggledMultilineTextInfo = null;
            XmlNode toggledTextInfo = null;

            // A null item means every toggled override is applied. Otherwise only the child node
            // whose name matches the changed item is read.
            if (null == resourceItem)
            {
                toggledIconInfo = _overrideInfo.SelectSingleNode("ToggledIcon");
                toggledImageInfo = _overrideInfo.SelectSingleNode("ToggledImage");
                // The XML child is named ToggledMultiLineText with a capital L, unlike the action
                // property ToggledMultilineText.
                toggledMultilineTextInfo = _overrideInfo.SelectSingleNode("ToggledMultiLineText");
                toggledTextInfo = _overrideInfo.SelectSingleNode("ToggledText");
            }
            else
            {
                // Example: an item named ToggledText reads only the ToggledText child. A name that
                // matches none of the four cases reads no child, so only the base call below runs.
                switch (resourceItem.Name)
                {
                    case "ToggledIcon" :
                        toggledIconInfo = _overrideInfo.SelectSingleNode("ToggledIcon");
                        break;
                    case "ToggledImage":
                        toggledImageInfo = _overrideInfo.SelectSingleNode("ToggledImage");
                        break;
                    case "ToggledMultiLineText":
                        toggledMultilineTextInfo = _overrideInfo.SelectSingleNode("ToggledMultiLineText");
                        break;
                    case "ToggledText":
                        toggledTextInfo = _overrideInfo.SelectSingleNode("ToggledText");
                        break;
                }
            }
            
            // A child missing from the override XML gives null from SelectSingleNode and leaves
            // that resource item unchanged.
            if (toggledIconInfo != null)
            {
                SetToggledIcon(toggledIconInfo);
            }
            if (toggledImageInfo != null)
            {
                SetToggledImage(toggledImageInfo);
            }
            if (toggledMultilineTextInfo != null)
            {
                SetToggledMultilineText(toggledMultilineTextInfo);
            }
            if (toggledTextInfo != null)
            {
                SetToggledText(toggledTextInfo);
            }

            // Always passes null, whichever item triggered this call, so the base gets no
            // information about which item changed.
            base.ApplyOverrides(null);
        }

        /// <summary>
        /// Reads the optional Token, Assembly, BaseName and ConstantImage attributes; a missing one
        /// stays an empty string. A non-empty ConstantImage is deserialized as an Icon; if the
        /// result is not an Icon, the cast yields null. No constant text is passed.
        /// </summary>
        protected void SetToggledIcon(XmlNode toggledIconInfo)
        {
            ToggleStateAction toggleStateAction = _action as ToggleStateAction;

            string token = string.Empty;
            string baseName = string.Empty;
            string assemblyPath = string.Empty;
            string constantImage = string.Empty;
            if (toggledIconInfo.Attributes["Token"] != null)
            {
                token = toggledIconInfo.Attributes["Token"].Value;
            }
            if (toggledIconInfo.Attributes["Assembly"] != null)
            {
                assemblyPath = toggledIconInfo.Attributes["Assembly"].Value;
            }
            if (toggledIconInfo.Attributes["BaseName"] != null)
            {
                baseName = toggledIconInfo.Attributes["BaseName"].Value;
            }
            if (toggledIconInfo.Attributes["ConstantImage"] != null)
            {
                constantImage = toggledIconInfo.Attributes["ConstantImage"].Value;
            }
            Icon imgData = null;
            // An empty or absent ConstantImage leaves imgData null, so UpdateResourceItem gets no
            // image.
            if (constantImage != string.Empty)
            {
                imgData = DeserialiseImage(constantImage, typeof(Icon)) as Icon;
            }
            // If the observed action is not a ToggleStateAction, nothing is updated.
            if (null != toggleStateAction)
            {
                UpdateResourceItem(imgData, string.Empty, assemblyPath, baseName, token, toggleStateAction.ToggledIcon);
            }
        }

        /// <summary>
        /// Works like SetToggledIcon, but deserializes ConstantImage as an Image and updates the
        /// ToggledImage item.
        /// </summary>
        protected void SetToggledImage(XmlNode toggledImageInfo)
        {
            ToggleStateAction toggleStateAction = _action as ToggleStateAction;

            string token = string.Empty;
            string baseName = string.Empty;
            string assemblyPath = string.Empty;
            string constantImage = string.Empty;
            if (toggledImageInfo.Attributes["Token"] != null)
            {
                token = toggledImageInfo.Attributes["Token"].Value;
            }
            if (toggledImageInfo.Attributes["Assembly"] != null)
            {
                assemblyPath = toggledImageInfo.Attributes["Assembly"].Value;
            }
            if (toggledImageInfo.Attributes["BaseName"] != null)
            {
                baseName = toggledImageInfo.Attributes["BaseName"].Value;
            }
            if (toggledImageInfo.Attributes["ConstantImage"] != null)
            {
                constantImage = toggledImageInfo.Attributes["ConstantImage"].Value;
            }
            Image imgData = null;
            if (constantImage != string.Empty)
            {
                imgData = DeserialiseImage(constantImage, typeof(Image)) as Image;
            }
            if (null != toggleStateAction)
            {
                UpdateResourceItem(imgData, string.Empty, assemblyPath, baseName, token, toggleStateAction.ToggledImage);
            }
        }

        /// <summary>
        /// Reads Token, Assembly, BaseName and ConstantText; a missing attribute stays empty. No
        /// image is passed, only the constant text, and the target is the ToggledMultilineText
        /// item.
        /// </summary>
        protected void SetToggledMultilineText(XmlNode toggledMultilineTextInfo)
        {
            ToggleStateAction toggleStateAction = _action as ToggleStateAction;

            string token = string.Empty;
            string baseName = string.Empty;
            string assemblyPath = string.Empty;
            string constantText = string.Empty;
            if (toggledMultilineTextInfo.Attributes["Token"] != null)
            {
                token = toggledMultilineTextInfo.Attributes["Token"].Value;
            }
            if (toggledMultilineTextInfo.Attributes["Assembly"] != null)
            {
                assemblyPath = toggledMultilineTextInfo.Attributes["Assembly"].Value;
            }
            if (toggledMultilineTextInfo.Attributes["BaseName"] != null)
            {
                baseName = toggledMultilineTextInfo.Attributes["BaseName"].Value;
            }
            if (toggledMultilineTextInfo.Attributes["ConstantText"] != null)
            {
                constantText = toggledMultilineTextInfo.Attributes["ConstantText"].Value;
            }
            if (null != toggleStateAction)
            {
                UpdateResourceItem(null, constantText, assemblyPath, baseName, token, toggleStateAction.ToggledMultilineText);
            }
        }

        /// <summary>
        /// Reads the same attributes as SetToggledMultilineText and applies them to the ToggledText
        /// item.
        /// </summary>
        protected void SetToggledText(XmlNode toggledTextInfo)
        {
            ToggleStateAction toggleStateAction = _action as ToggleStateAction;

            string token = string.Empty;
            string baseName = string.Empty;
            string assemblyPath = string.Empty;
            string constantText = string.Empty;
            if (toggledTextInfo.Attributes["Token"] != null)
            {
                token = toggledTextInfo.Attributes["Token"].Value;
            }
            if (toggledTextInfo.Attributes["Assembly"] != null)
            {
                assemblyPath = toggledTextInfo.Attributes["Assembly"].Value;
            }
            if (toggledTextInfo.Attributes["BaseName"] != null)
            {
                baseName = toggledTextInfo.Attributes["BaseName"].Value;
            }
            if (toggledTextInfo.Attributes["ConstantText"] != null)
            {
                constantText = toggledTextInfo.Attributes["ConstantText"].Value;
            }
            if (null != toggleStateAction)
            {
                UpdateResourceItem(null, constantText, assemblyPath, baseName, token, toggleStateAction.ToggledText);
            }
        }
    }
}
