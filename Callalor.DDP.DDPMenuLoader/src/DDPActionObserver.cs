/*
 * Applies one XML override entry to the resource items of one action, found by the entry's guid,
 * and keeps it applied. If the action is already registered, the constructor applies the entry at
 * once and starts watching the action's seven resource items. Otherwise it waits for the action to
 * be added, and ObjectAddedHandler then does the same steps. ApplyOverrides chooses which child
 * elements to use, each Set method reads that element's attributes, and UpdateResourceItem tries
 * the token, then the assembly description, then the constant value, rolling back if none of them
 * yields anything. A layout load or a change to a watched item runs ApplyOverrides again, and the
 * shared _ignoreResourceItemChangeEvents flag stops the method's own setters from starting it
 * again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.GlobalObjects;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Resources;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DDPMenuLoader
{
    /// <summary>
    /// Applies one override entry to one action, found by its guid. If the action does not exist
    /// yet, it waits for it to be added.
    /// </summary>
    public class DDPActionObserver 
    {
        //Variable declarations.
        protected Action _action;
        /// <summary>
        /// The entry element whose child elements ApplyOverrides looks up by name. The node is kept
        /// by reference, so every re-application reads it again.
        /// </summary>
        protected XmlNode _overrideInfo;
        /// <summary>
        /// This guid is used both to look up the action and to remove the add observer in
        /// ObjectAddedHandler, so it must stay the value that was passed to AddObserver.
        /// </summary>
        protected string _guid;
        protected IDesktopLayoutManager _desktopLayoutManager;
        /// <summary>
        /// True while ApplyOverrides is writing to the items and after the action starts
        /// destroying. ResourceItemChangedEventHandler does nothing while it is set.
        /// </summary>
        protected bool _ignoreResourceItemChangeEvents;

        /// <summary>
        /// The layout subscription comes before the guid check, so an observer with an empty guid
        /// still gets layout loads. In that case every Set method skips the update, because _action
        /// stays null.
        /// </summary>
        public DDPActionObserver(XmlNode overrideInfo)
        {
            // The result is cast with as, so a service that is not an IDesktopLayoutManager gives
            // null here.
            _desktopLayoutManager = ServiceManager.GetInstance().
                QueryService (DesktopLayoutManagerService.GUID) as IDesktopLayoutManager;
                // Without a layout manager, overrides are not re-applied after a layout loads.
                if (_desktopLayoutManager != null)
                {
                    _desktopLayoutManager.LayoutLoaded +=
                    DesktopLayoutManagerLayoutLoadedEventHandler;
                }

            _overrideInfo = overrideInfo;
            // A missing guid attribute throws here; an empty guid means the observer does nothing.
            _guid = overrideInfo.Attributes["guid"].Value;
            if (_guid != string.Empty)
            {
                // The lookup uses as, so an object with this guid that is not an Action counts as
                // absent. The observer then waits for an add event instead.
                _action = GlobalObjectManager.GetInstance().Get(_guid) as Action;
                if (_action != null)
                {
                    // The Destroying subscription is made before the first apply, so a destroy
                    // raised during setup is still seen.
                    _action.Destroying +=
                    ActionDestroyingEventHandler;
                    // Overrides are applied before resource items are observed, so the initial
                    // changes do not trigger the change handler.
                    ApplyOverrides(null);
                    ObserveResourceItems();
                }
                else
                    GlobalObjectManager.GetInstance().AddObserver(
                        ObjectAddedHandler, _guid);
            }
        }

        /// <summary>
        /// Decodes a Base64 string into an Icon or an Image depending on the requested type. Any
        /// decoding failure is wrapped in DeserializingImageException.
        /// </summary>
        protected static object DeserialiseImage(string serialisedInfo, Type type)
        {
            // Any type other than typeof(Icon) goes through Image.FromStream. For example, passing
            // typeof(Image) returns an Image, and so would any other type. Base64 or image format
            // errors are wrapped by the catch below.
            try
            {
                Icon icon = null;
                Image image = null;
                // The bytes decoded from the Base64 text back an in-memory stream that the Icon or
                // Image is read from.
                var outStream = new MemoryStream(Convert.FromBase64String(serialisedInfo));

                if (type == typeof (Icon))
                    icon = new Icon(outStream);
                else
                    image = Image.FromStream(outStream);

                // The stream is closed after the Icon is built; an Image needs it kept open.
                if (type == typeof(Icon))
                    outStream.Close();
                return type == typeof(Icon) ? icon : (object)image;
            }
            catch (Exception e)
            {
                throw new DeserializingImageException(e.Message, e);
            }
        }

        /// <summary>
        /// The same handler is attached to all seven items. The item itself arrives as the sender,
        /// so ApplyOverrides can re-apply only the matching element. This runs once for each found
        /// action, after the first apply.
        /// </summary>
        protected virtual void ObserveResourceItems()
        {
            _action.Description.ResourceItemChanged +=
                ResourceItemChangedEventHandler;
            _action.DisabledIcon.ResourceItemChanged +=
                ResourceItemChangedEventHandler;
            _action.Icon.ResourceItemChanged +=
                ResourceItemChangedEventHandler;
            _action.Image.ResourceItemChanged +=
                ResourceItemChangedEventHandler;
            _action.MultilineText.ResourceItemChanged +=
                ResourceItemChangedEventHandler;
            _action.Text.ResourceItemChanged +=
                ResourceItemChangedEventHandler;
            _action.ToolTipText.ResourceItemChanged +=
                ResourceItemChangedEventHandler;
        }

        /// <summary>
        /// A null item re-applies every override; otherwise only the override for the item that
        /// changed is re-applied. The flag keeps the setters from re-entering this method.
        /// </summary>
        protected virtual void ApplyOverrides(ResourceItem resourceItem)
        {
            // Set before any setter runs, so the ResourceItemChanged events raised by
            // UpdateResourceItem return early instead of re-entering this method.
            _ignoreResourceItemChangeEvents = true;

            // Each node stays null unless it is selected below. A null node skips its setter, so
            // only the chosen elements are applied.
            XmlNode disabledIconNode = null;
            XmlNode iconNode = null;
            XmlNode imageNode = null;
            XmlNode multiLineTextNode = null;
            XmlNode textNode = null;
            XmlNode toolTipTextNode = null;
            XmlNode descriptionNode = null;

            if (resourceItem == null)
            {
                // A bare element name selects only a direct child of the entry with that name. A
                // missing child gives null, and that item is then left alone.
                disabledIconNode = _overrideInfo.SelectSingleNode("DisabledIcon");
                iconNode = _overrideInfo.SelectSingleNode("Icon");
                imageNode = _overrideInfo.SelectSingleNode("Image");
                multiLineTextNode = _overrideInfo.SelectSingleNode("MultiLineText");
                textNode = _overrideInfo.SelectSingleNode("Text");
                toolTipTextNode = _overrideInfo.SelectSingleNode("ToolTipText");
                descriptionNode = _overrideInfo.SelectSingleNode("Description");
            }
            else
            {
                // Resource item names are matched case-sensitively; "MultilineText" maps to the
                // "MultiLineText" element.
                switch (resourceItem.Name)
                {
                    // The switch has no default case, so an item with any other name selects
                    // nothing and the call only sets and clears the flag.
                    case "DisabledIcon":
                        disabledIconNode = _overrideInfo.SelectSingleNode("DisabledIcon");
                        break;
                    case "Icon":
                        iconNode = _overrideInfo.SelectSingleNode("Icon");
                        break;
                    case "Image":
                        imageNode = _overrideInfo.SelectSingleNode("Image");
                        break;
                    case "MultilineText":
                        multiLineTextNode = _overrideInfo.SelectSingleNode("MultiLineText");
                        break;
                    case "Text":
                        textNode = _overrideInfo.SelectSingleNode("Text");
                        break;
                    case "ToolTipText":
                        toolTipTextNode = _overrideInfo.SelectSingleNode("ToolTipText");
                        break;
                    case "Description":
                        descriptionNode = _overrideInfo.SelectSingleNode("Description");
                        break;
                }
            }

            // The setters run in this fixed order. An exception from one of them, for example a
            // bad ConstantImage, stops the setters that come after it.
            if (disabledIconNode != null)
                SetDisabledIcon(disabledIconNode);
            if (iconNode != null)
                SetIcon(iconNode);
            if (imageNode != null)
                SetImage(imageNode);
            if (multiLineTextNode != null)
                SetMultiLineText(multiLineTextNode);
            if (textNode != null)
                SetText(textNode);
            if (toolTipTextNode != null)
                SetToolTipText(toolTipTextNode);
            if (descriptionNode != null)
                SetDescription(descriptionNode);

            // This is not reset if a setter throws, and in that case later change events stay
            // ignored.
            _ignoreResourceItemChangeEvents = false;
        }

        /// <summary>
        /// Missing attributes become empty, which means "leave as is" in UpdateResourceItem. The
        /// Set methods for the other items follow the same pattern.
        /// </summary>
        protected void SetDisabledIcon(XmlNode disabledIconInfo)
        {
            // All four values start empty, and UpdateResourceItem treats an empty value as "not
            // overridden".
            var token = string.Empty; 
            var baseName = string.Empty;
            var assemblyName = string.Empty;
            var constantImage = string.Empty;

            if (disabledIconInfo.Attributes["Token"] != null)
                token = disabledIconInfo.Attributes["Token"].Value;

            if (disabledIconInfo.Attributes["Assembly"] != null)
                assemblyName = disabledIconInfo.Attributes["Assembly"].Value;

            if (disabledIconInfo.Attributes["BaseName"] != null)
                baseName = disabledIconInfo.Attributes["BaseName"].Value;

            if (disabledIconInfo.Attributes["ConstantImage"] != null)
                constantImage = disabledIconInfo.Attributes["ConstantImage"].Value;

            // This stays null when there is no ConstantImage. UpdateResourceItem treats a null
            // image as no constant value.
            Icon constantIcon = null;

            if (constantImage != string.Empty)
            {
                // Decoding happens before the _action check, so a malformed ConstantImage throws
                // DeserializingImageException even while no action is attached.
                constantIcon = DeserialiseImage(constantImage, typeof(Icon)) as Icon;
            }

            // _action is null when the guid was empty, or when a layout loaded before the awaited
            // action was added.
            if (_action != null)
            {
                // Icon items pass an empty constant text, so only the decoded icon can act as
                // their constant value.
                UpdateResourceItem(constantIcon, string.Empty, assemblyName, baseName, token,
                    _action.DisabledIcon);
            }
        }

        protected void SetIcon(XmlNode iconInfo)
        {
            var token = string.Empty; 
            var baseName = string.Empty;
            var assemblyName = string.Empty;
            var constantImage = string.Empty;

            if (iconInfo.Attributes["Token"] != null)
                token = iconInfo.Attributes["Token"].Value;

            if (iconInfo.Attributes["Assembly"] != null)
                assemblyName = iconInfo.Attributes["Assembly"].Value;

            if (iconInfo.Attributes["BaseName"] != null)
                baseName = iconInfo.Attributes["BaseName"].Value;

            if (iconInfo.Attributes["ConstantImage"] != null)
                constantImage = iconInfo.Attributes["ConstantImage"].Value;

            Icon constantIcon = null;

            if (constantImage != string.Empty)
            {
                constantIcon = DeserialiseImage(constantImage, typeof(Icon)) as Icon;
            }

            if (_action != null)
            {
                UpdateResourceItem(constantIcon, string.Empty, assemblyName, baseName, token,
                    _action.Icon);
            }
        }

        protected void SetImage(XmlNode imageInfo)
        {
            var token = string.Empty; 
            var baseName = string.Empty;
            var assemblyName = string.Empty;
            var constantImage = string.Empty;

            if (imageInfo.Attributes["Token"] != null)
                token = imageInfo.Attributes["Token"].Value;

            if (imageInfo.Attributes["Assembly"] != null)
                assemblyName = imageInfo.Attributes["Assembly"].Value;

            if (imageInfo.Attributes["BaseName"] != null)
                baseName = imageInfo.Attributes["BaseName"].Value;

            if (imageInfo.Attributes["ConstantImage"] != null)
                constantImage = imageInfo.Attributes["ConstantImage"].Value;

            // The same pattern as the icon setters, but the constant is decoded as an Image to
            // match the action's Image item.
            Image constantImage1 = null;

            if (constantImage != string.Empty)
            {
                constantImage1 = DeserialiseImage(constantImage, typeof(Image)) as Image;
            }

            if (_action != null)
            {
                UpdateResourceItem(constantImage1, string.Empty, assemblyName, baseName, token,
                    _action.Image);
            }
        }

        protected void SetMultiLineText(XmlNode multilineTextInfo)
        {
            var token = string.Empty; 
            var baseName = string.Empty;
            var assemblyName = string.Empty;
            var constantText = string.Empty;

            if (multilineTextInfo.Attributes["Token"] != null)
                token = multilineTextInfo.Attributes["Token"].Value;

            if (multilineTextInfo.Attributes["Assembly"] != null)
                assemblyName = multilineTextInfo.Attributes["Assembly"].Value;

            if (multilineTextInfo.Attributes["BaseName"] != null)
                baseName = multilineTextInfo.Attributes["BaseName"].Value;

            // The text setters read ConstantText instead of ConstantImage, and they pass a null
            // image below.
            if (multilineTextInfo.Attributes["ConstantText"] != null)
                constantText = multilineTextInfo.Attributes["ConstantText"].Value;

            if (_action != null)
            {
                UpdateResourceItem(null, constantText, assemblyName, baseName, token,
                    _action.MultilineText);
            }
        }

        protected void SetText(XmlNode textInfo)
        {
            var token = string.Empty; 
            var baseName = string.Empty;
            var assemblyName = string.Empty;
            var constantText = string.Empty;

            if (textInfo.Attributes["Token"] != null)
                token = textInfo.Attributes["Token"].Value;

            if (textInfo.Attributes["Assembly"] != null)
                assemblyName = textInfo.Attributes["Assembly"].Value;

            if (textInfo.Attributes["BaseName"] != null)
                baseName = textInfo.Attributes["BaseName"].Value;

            if (textInfo.Attributes["ConstantText"] != null)
                constantText = textInfo.Attributes["ConstantText"].Value;

            if (_action != null)
            {
                UpdateResourceItem(null, constantText, assemblyName, baseName, token,
                    _action.Text);
            }
        }

        protected void SetToolTipText(XmlNode toolTipInfo)
        {
            var token = string.Empty; 
            var baseName = string.Empty;
            var assemblyName = string.Empty;
            var constantText = string.Empty;

            if (toolTipInfo.Attributes["Token"] != null)
                token = toolTipInfo.Attributes["Token"].Value;

            if (toolTipInfo.Attributes["Assembly"] != null)
                assemblyName = toolTipInfo.Attributes["Assembly"].Value;

            if (toolTipInfo.Attributes["BaseName"] != null)
                baseName = toolTipInfo.Attributes["BaseName"].Value;

            if (toolTipInfo.Attributes["ConstantText"] != null)
                constantText = toolTipInfo.Attributes["ConstantText"].Value;

            if (_action != null)
            {
                UpdateResourceItem(null, constantText, assemblyName, baseName, token,
                    _action.ToolTipText);
            }
        }

        protected void SetDescription(XmlNode descriptionInfo)
        {
            var token = string.Empty; 
            var baseName = string.Empty;
            var assemblyName = string.Empty;
            var constantText = string.Empty;

            if (descriptionInfo.Attributes["Token"] != null)
                token = descriptionInfo.Attributes["Token"].Value;

            if (descriptionInfo.Attributes["Assembly"] != null)
                assemblyName = descriptionInfo.Attributes["Assembly"].Value;

            if (descriptionInfo.Attributes["BaseName"] != null)
                baseName = descriptionInfo.Attributes["BaseName"].Value;

            if (descriptionInfo.Attributes["ConstantText"] != null)
                constantText = descriptionInfo.Attributes["ConstantText"].Value;

            if (_action != null)
            {
                UpdateResourceItem(null, constantText, assemblyName, baseName, token,
                    _action.Description);
            }
        }

        /// <summary>
        /// Applies a token, an assembly/base name and a constant value to the item, each only if it
        /// is non-empty or non-null. If none of these produces a non-empty result, the item's
        /// previous state is restored.
        /// </summary>
        protected void UpdateResourceItem(object image, string constantText,
                string assemblyName, string baseName, string token, ResourceItem resourceItem)
        {
            // Any exception that escapes the inner steps is wrapped in UpdateResourceItemException
            // by the outer catch.
            try
            {
                var overriddenToken = string.Empty;
                var actualText = string.Empty;
                Icon actualIcon = null;
                Image actualImage = null;
                // Becomes true only when one of the three steps (token, description, constant)
                // leaves the item with a non-empty result. It decides the rollback at the end.
                var overrideHasBeenMade = false;

                // Records the prior state: with no assembly description, the current constant
                // value; otherwise the current token, so it can be rolled back.
                var assemblyResourceDescription =
                    resourceItem.ResourceDescription.Reference as AssemblyResourceDescription;

                if (assemblyResourceDescription == null)
                {
                    // These are exact type comparisons, so a subclass of ResourceString,
                    // ResourceIcon or ResourceImage matches none of them.
                    if (resourceItem.GetType() == typeof(ResourceString))
                        actualText = ((ResourceString)resourceItem).Text;
                    if (resourceItem.GetType() == typeof(ResourceIcon))
                        actualIcon = ((ResourceIcon)resourceItem).Icon;
                    if (resourceItem.GetType() == typeof(ResourceImage))
                        actualImage = ((ResourceImage)resourceItem).Image;
                }
                else
                {
                    // With an assembly description present, the token is the state that can be
                    // restored.
                    overriddenToken =resourceItem.Token;
                }

                // The token counts as an override only if it resolves to a non-empty text, image
                // or icon under the current description.
                if (token != string.Empty)
                {
                    // The new token resolves under the description the item currently has, before
                    // any assembly or base name change.
                    resourceItem.Token = token;
                    if ((resourceItem.GetType() == typeof(ResourceString)) &&
                        (((ResourceString)resourceItem).Text != string.Empty))
                        overrideHasBeenMade = true;
                    if ((resourceItem.GetType() == typeof(ResourceImage)) &&
                        (((ResourceImage)resourceItem).Image != null))
                        overrideHasBeenMade = true;
                     if ((resourceItem.GetType() == typeof(ResourceIcon)) &&
                        (((ResourceIcon)resourceItem).Icon != null))
                        overrideHasBeenMade = true;
                }

                // The new description comes from the pool owned by the DDPMenuLoaderManager
                // instance.
                var desktopObjectPoolManager =
                    (DDPMenuLoaderManager.GetInstance().DesktopObjectPool);
                // A new description object is built even when it ends up unused.
                var assemblyResourceDescriptionInfo =
                    desktopObjectPoolManager.NewAssemblyResourceDescription();
                // These start from the item's current description, or stay empty if it has none.
                var currentAssembly = string.Empty;
                var currentBaseName = string.Empty;
                if (assemblyResourceDescription != null)
                {
                    currentAssembly = assemblyResourceDescription.Assembly;
                    currentBaseName = assemblyResourceDescription.BaseName;
                }
                // Missing parts keep their current values, so overriding only BaseName keeps the
                // existing Assembly.
                if (assemblyName != string.Empty)
                {
                    // For example, if the current description has Assembly "A" and BaseName "B",
                    // and the entry gives only BaseName "C", the new description gets Assembly "A"
                    // and BaseName "C".
                    currentAssembly = assemblyName;
                }
                if (baseName != string.Empty)
                {
                    currentBaseName = baseName;
                }

                try
                {
                    // A new description is only registered and assigned when the entry names an
                    // assembly or a base name.
                    if ((assemblyName != string.Empty) || (baseName != string.Empty))
                    {
                        assemblyResourceDescriptionInfo.Assembly = currentAssembly;
                        assemblyResourceDescriptionInfo.BaseName = currentBaseName;
                        // The description is registered in the pool first and then set on the item
                        // by object.
                        desktopObjectPoolManager.ResourceDescriptions.Add(
                        assemblyResourceDescriptionInfo);
                        resourceItem.ResourceDescription.SetByObject(
                        assemblyResourceDescriptionInfo);
                        overrideHasBeenMade = true;
                    }
                }
                catch
                {
                    // Any failure while building or assigning the description is swallowed and
                    // counts as no override. The checks below and the constant step still run.
                    overrideHasBeenMade = false;
                }

                // A new assembly or base name that resolves to nothing cancels the override,
                // including one that a token had already made.
                if ((assemblyName != string.Empty) || (baseName != string.Empty))
                {
                    // These checks read the item after the description change. For example, if a
                    // token had resolved but the new base name gives empty text, the override is
                    // cancelled.
                    if ((resourceItem.GetType() == typeof(ResourceString)) &&
                        (((ResourceString)resourceItem).Text == string.Empty))
                        overrideHasBeenMade = false;
                    if ((resourceItem.GetType() == typeof(ResourceImage)) &&
                        (((ResourceImage)resourceItem).Image == null))
                        overrideHasBeenMade = false;
                    if ((resourceItem.GetType() == typeof(ResourceIcon)) &&
                        (((ResourceIcon)resourceItem).Icon == null))
                        overrideHasBeenMade = false;
                }

                try
                {
                    // A constant value overrides regardless of the earlier outcome.
                    if ((constantText != string.Empty) || (image != null))
                    {
                        // Each item gets only its own kind of constant: an icon item takes the
                        // image as an Icon, and a string item takes the text.
                        if (resourceItem.GetType() == typeof(ResourceIcon))
                            ((ResourceIcon)resourceItem).ConstantIcon = image as Icon;
                        if (resourceItem.GetType() == typeof(ResourceImage))
                            ((ResourceImage)resourceItem).ConstantImage = image as Image;
                        if (resourceItem.GetType() == typeof(ResourceString))
                            ((ResourceString)resourceItem).ConstantText = constantText;

                        overrideHasBeenMade = true;
                    }
                }
                catch 
                {
                    // A failure while assigning the constant is swallowed and leads to the
                    // rollback below.
                    overrideHasBeenMade = false;
                }

                // Roll back to the recorded state: the token and description if there was an
                // assembly description, otherwise the previous constant value.
                if (!overrideHasBeenMade)
                {
                    // For example, an icon item with a description whose new Token resolves to no
                    // icon, and with no other attributes, gets its recorded token back and is
                    // pointed at its original description again.
                    if (assemblyResourceDescription != null)
                    {
                        resourceItem.Token = overriddenToken;
                        resourceItem.ResourceDescription.SetByObject(assemblyResourceDescription);
                    }
                    else
                    {
                        if (resourceItem.GetType() == typeof(ResourceString))
                            ((ResourceString)resourceItem).ConstantText = actualText;
                        if (resourceItem.GetType() == typeof(ResourceIcon))
                            ((ResourceIcon)resourceItem).ConstantIcon = actualIcon;
                        if (resourceItem.GetType() == typeof(ResourceImage))
                            ((ResourceImage)resourceItem).ConstantImage = actualImage;
                    }
                }
            }
            catch (Exception e)
            {
                 // This also wraps exceptions raised during the rollback itself.
                 throw new UpdateResourceItemException(e.Message, e);
            }
        }

        /// <summary>
        /// This runs whether or not the action has started destroying. ApplyOverrides clears the
        /// change flag when it finishes.
        /// </summary>
        protected void DesktopLayoutManagerLayoutLoadedEventHandler(object sender)
        {
            ApplyOverrides(null);
        }

        /// <summary>
        /// For example, a change to the Text item calls ApplyOverrides with that item, and the
        /// switch then re-applies only the Text element.
        /// </summary>
        protected void ResourceItemChangedEventHandler(ResourceItem sender, EventArgs args)
        {
            if (!_ignoreResourceItemChangeEvents)
                ApplyOverrides(sender);
        }

        /// <summary>
        /// Fires once, when the awaited action is added; the observer then removes itself and
        /// starts watching resource items.
        /// </summary>
        protected void ObjectAddedHandler(object sender, ObjectAddedRemovedArgs args)
        {
            // From here on, the added object is the observed action, and the steps match the
            // constructor's path for a found action.
            _action = args.Object as Action;
            _action.Destroying +=
                ActionDestroyingEventHandler;
            ApplyOverrides(null);
            // Removing the observer with the same handler and guid means later additions under
            // this guid are not handled again.
            GlobalObjectManager.GetInstance().RemoveObserver(
                ObjectAddedHandler, _guid);
            // Item events are attached only after the first apply, so the changes that apply
            // causes do not call back into this observer.
            ObserveResourceItems();
        }

        /// <summary>
        /// After destruction, resource changes are ignored permanently, because nothing resets the
        /// flag afterwards.
        /// </summary>
        protected void ActionDestroyingEventHandler(object sender, EventArgs args)
        {
            // This blocks every later item change event. ApplyOverrides sets and clears the same
            // flag, though.
            _ignoreResourceItemChangeEvents = true;
        }

    }
}
