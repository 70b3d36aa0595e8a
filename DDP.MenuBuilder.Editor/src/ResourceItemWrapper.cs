/*
 * Holds a ResourceItem together with pending edits to its token, assembly name, base name, or a
 * constant text, icon or image, and writes those edits into the item when UpdateResourceItem is
 * called. The constructor registers the wrapper with the wrapper manager, loads any stored
 * override XML from the overrides manager, and listens to the shared error icon and string. The
 * setters record which values were edited and raise PropertyOverridden. GetOverrideInfo writes the
 * current state back out as XML, and UpdateResourceItem applies it, shows or clears the error on
 * the parent's tree nodes through SetError, and then tells related wrappers that the item changed.
 */
using System;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Security;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DDPMenuEditor {
	/// <summary>
	/// A property grid edits this type with DDPResourceItemEditor and shows it as text through
	/// ResourceItemWrapperConverter.
	/// </summary>
	[
	Editor(typeof(DDPResourceItemEditor), typeof(UITypeEditor)),
	TypeConverter(typeof(ResourceItemWrapperConverter))
	]
	public class ResourceItemWrapper {
		/// <summary>
		/// Supplies the tree node and wrapped object that SetError and the error handlers update.
		/// </summary>
		private readonly DDPWrapper				parent					;
		/// <summary>
		/// Shared error string from DDPActionErrorManager; its Text is shown on the node while an
		/// error is displayed.
		/// </summary>
		private readonly ResourceString			errorString				;
		private readonly ResourceIcon			errorIcon				;
		/// <summary>
		/// These flags decide which names UpdateResourceItem writes, and they feed Overridden; the
		/// setters only ever set them to true.
		/// </summary>
		private bool							tokenOverridden					= false	;
		private bool							assemblyNameOverridden			= false ;
		private bool							baseNameOverridden				= false	;
		/// <summary>
		/// Follows the most recent constant setter only: clearing one constant sets it to false
		/// even if another constant still holds a value.
		/// </summary>
		private bool							constantUsed					= false ;
		private string							token							;
		private string							assemblyName					;
		private string							baseName						;
		private string							constantText					= string.Empty;
		private Icon							constantIcon					= null	;
		private Image							constantImage					= null	;
		private readonly ResourceItem			resourceItem					;
		/// <summary>
		/// Gates the two error handlers. SetError always sets it to true, so callers that clear the
		/// error reset it to false afterwards.
		/// </summary>
		private bool							errorDisplayed					= false ;
		public event EventHandler				PropertyOverridden		;
		public string Token
		{
			get	{ return token;		}
			// A change always marks the token as overridden, even when it is set back to the
			// item's own token.
			set
			{
				if(token != value) {
					token					=value;
					tokenOverridden			= true;
					OnOverridden();
				}
			}
		}

		public Icon ConstantIcon
		{
			get	{ return constantIcon;	}
			set
			{
				if(constantIcon	!= value) {
					constantIcon			= value;
					if(value != null) constantUsed	= true;
					else constantUsed	= false;
					OnOverridden();
				}
			}
		}
		
		public Image ConstantImage
		{
			get	{ return constantImage;	}
			set
			{
				if(constantImage != value) {
					constantImage			= value;
					if(value != null) constantUsed	= true;
					else constantUsed	= false;
					OnOverridden();
				}
			}
		}
		
		public string ConstantText
		{
			get	{ return constantText; }
			set	{
				if(constantText != value) {
					constantText = value;
					// Only an empty string turns the constant off, so setting null counts as using
					// a constant.
					if(value != string.Empty) constantUsed = true;
					else constantUsed=false;
					OnOverridden();
				}
			}
		}

		public string AssemblyName 
		{
			get	{ return assemblyName; }
			set
			{
				if(assemblyName != value) {
					assemblyName = value;
					assemblyNameOverridden = true;
					OnOverridden();
				}
			}
		}

		public string BaseName 
		{
			get	{ return baseName; }
			set
			{
				if(baseName != value) {
					baseName = value;
					baseNameOverridden = true;
					OnOverridden();
				}
			}
		}

		public ResourceItem ResourceItem 
		{
			get { return resourceItem; }
		}

		public bool Overridden {
			// True once any name has been edited or while a constant is in use.
			get { return tokenOverridden || assemblyNameOverridden || constantUsed || baseNameOverridden;}
		}

		public bool HasOverrideError 
		{
			get { return errorDisplayed;}
			set { errorDisplayed = value; }
		}

		public ResourceItemWrapper(ResourceItem wrappedResourceItem, DDPWrapper parent) {
			// Both names start empty and are replaced only when the item's description refers to
			// an assembly resource.
			baseName							= 
			assemblyName			= string.Empty;

			// The reference is cast to AssemblyResourceDescription, so a reference of any other
			// type throws here.
			if(wrappedResourceItem.ResourceDescription.Reference != null) {
				baseName						= ((AssemblyResourceDescription)wrappedResourceItem.ResourceDescription.Reference).BaseName;
				assemblyName					= ((AssemblyResourceDescription)wrappedResourceItem.ResourceDescription.Reference).Assembly;
			} 
			// Flags are cleared before the stored XML is read, so only the attributes actually
			// present mark a value as overridden.
			tokenOverridden						= false;
			baseNameOverridden					= false;
			assemblyNameOverridden				= false;
			constantUsed						= false;
			constantIcon						= null;
			constantImage						= null;
			constantText						= string.Empty;
            token				            = wrappedResourceItem.Token;
            resourceItem		                = wrappedResourceItem;
            errorIcon			                = DDPActionErrorManager.GetInstance().ErrorIcon;
            errorString		                    = DDPActionErrorManager.GetInstance().ErrorString;
            errorIcon.ResourceItemChanged		+= new ResourceItemChangedEventHandler(errorIcon_ResourceItemChanged);
            errorString.ResourceItemChanged		+= new ResourceItemChangedEventHandler(errorString_ResourceItemChanged);
			this.parent							= parent;
            errorDisplayed                      = false;

            // Registration happens before the override lookup, which receives this wrapper.
            DDPResourceItemWrapperManager.GetInstance().RegisterResourceItemWrapper(this);

			// get the override infor for this wrapper and update accordingly
			string info = DDPMenuEditorOverridesManager.GetInstance().GetOverrideInfo(this);
			// An empty result means nothing is stored, and the error checks at the end of this
			// block are then skipped as well.
			if(info != string.Empty) {
                // load the string into an XML doc
				XmlDocument doc= new XmlDocument();
				// With no resolver, the parser does not fetch external resources referenced by the
				// XML.
				doc.XmlResolver = null;
				doc.LoadXml(info);
				
				
				// Expects a root element named after the item, which is the form GetOverrideInfo
				// writes; a missing node leaves node null and the next line throws.
				XmlNode    node			= doc.SelectSingleNode(resourceItem.Name);
				XmlAttribute    tok			= node.Attributes["Token"];
				XmlAttribute    assem		= node.Attributes["Assembly"];
				XmlAttribute    baseN		= node.Attributes["BaseName"];
				XmlAttribute    conText		= node.Attributes["ConstantText"];
				XmlAttribute    conImage	= node.Attributes["ConstantImage"];

                
                // Fields are written directly here, so loading names raises no PropertyOverridden;
                // constants below go through their setters and do raise it.
                if(tok != null) {
                    token				= tok.Value;
                    tokenOverridden		= true;
                } 

                if(assem != null) {
                    assemblyName		= assem.Value;
                    assemblyNameOverridden	= true;
                } 
			
                if(baseN != null) {
                    baseName			= baseN.Value;
                    baseNameOverridden		= true;
                } 

                if(conText != null) ConstantText	= conText.Value;

                if(conImage != null) {
                    // Only an exact ResourceIcon gets icon decoding; every other type is decoded
                    // as an Image.
                    if(resourceItem.GetType() == typeof(ResourceIcon)) ConstantIcon		= ImageHelper.ImageHelper.DeserialiseImage(conImage.Value, typeof(Icon)) as Icon;
                    else ConstantImage	= ImageHelper.ImageHelper.DeserialiseImage(conImage.Value, typeof(Image)) as Image;
                }


                // if the resource has no value, then show the error
			if(resourceItem.GetType() == typeof(ResourceString) && ((ResourceString)resourceItem).Text == string.Empty)
				SetError(false);
			// An item that resolves to no value marks its parent node as in error.
			if(resourceItem.GetType() == typeof(ResourceIcon) && ((ResourceIcon)resourceItem).Icon == null)			
				SetError(false);
			if(resourceItem.GetType() == typeof(ResourceImage) && ((ResourceImage)resourceItem).Image == null)
				SetError(false);
			}   
		}

		/// <summary>
		/// Builds one self-closing element named after the item, e.g. a string item "HelpText" with
		/// constant "a&lt;b" gives &lt;HelpText ConstantText='a&amp;lt;b' /&gt;.
		/// </summary>
		public string GetOverrideInfo() {
            StringBuilder sb = new StringBuilder();
            sb.Append("<"+resourceItem.Name);
            
            // Only the constant is written, so after reloading, the token and name flags stay
            // false.
            if(constantUsed) {
                if(resourceItem.GetType() == typeof(ResourceString))
                    sb.Append(" ConstantText='" + SecurityElement.Escape(constantText) + "' ");

                if(resourceItem.GetType() == typeof(ResourceImage))
                    sb.Append(" ConstantImage='" + ImageHelper.ImageHelper.GetSerialisedImage(constantImage) + "' ");
                else if(resourceItem.GetType() == typeof(ResourceIcon))
                    sb.Append(" ConstantImage='" + ImageHelper.ImageHelper.GetSerialisedIcon(constantIcon) + "' ");

            } else {
                    // All three names are written even if unedited, so a reloaded wrapper marks
                    // all of them as overridden.
                    sb.Append(" Token='" + SecurityElement.Escape(token) + "' ");
                    sb.Append("Assembly='" + SecurityElement.Escape(assemblyName) + "' ");
                    sb.Append("BaseName='" + SecurityElement.Escape(baseName) + "' ");
            }
            sb.Append("/>");

            return sb.ToString();
		}

		/// <summary>
		/// err means the values were applied (true) or the error must be shown (false); any
		/// exception that escapes is rethrown as UpdateResourceItemException.
		/// </summary>
		public void UpdateResourceItem() {
            try	{
                // whether the values were applied to the resource item successfully
                bool err = false;

                try {
                    // After the token changes, err becomes true if the item now resolves to text,
                    // an image or an icon; the step below then sets err again either way.
                    if(tokenOverridden)	{
                        resourceItem.Token = token;
                        // get the new token
                        if(resourceItem.GetType() == typeof(ResourceString)&& 
                            ((ResourceString)resourceItem).Text != string.Empty ) err = true;
                        if(resourceItem.GetType() == typeof(ResourceImage) &&
                            ((ResourceImage)resourceItem).Image != null) err =true;
                        if(resourceItem.GetType() == typeof(ResourceIcon) &&
                            ((ResourceIcon)resourceItem).Icon != null) err= true;
                    }
                } catch {err = false; }
                    
                // create the new resource description
                DesktopObjectPool pool	= resourceItem.AttachedDesktopObjectPool;
                // The new description is added to the pool only when the assembly or base name was
                // edited.
                AssemblyResourceDescription desc
                = pool.NewAssemblyResourceDescription();

                // set the current assembly name, basename appropriately
                string assem	= string.Empty;
                string baseN	= string.Empty;
                // Starting from the current reference lets an edit to one name keep the other,
                // e.g. changing only BaseName keeps the existing Assembly.
                if(resourceItem.ResourceDescription.Reference != null) {
                    AssemblyResourceDescription d = (AssemblyResourceDescription)resourceItem.ResourceDescription.Reference;
                    assem			= d.Assembly;
                    baseN			= d.BaseName;
                }
                // update the variables with the changes that have been made 
                // so far
                if(assemblyNameOverridden)	assem = assemblyName;
                if(baseNameOverridden)		baseN = baseName;
                try {
                    // Registers the new description and points the item at it, so the item
                    // resolves against the edited names.
                    if(assemblyNameOverridden || baseNameOverridden) {
                        // set the new description

                        desc.Assembly	= assem;
                        desc.BaseName	= baseN;
                        // register new resource description
                        pool.ResourceDescriptions.Add(desc);
                        // update pooled object reference to resource description
                        resourceItem.ResourceDescription.SetByObject(desc);
                    }
                    // Reached when no exception occurred, whether or not the names were edited.
                    err = true;
                } catch {err = false;}

                // if the resource has no value then flag the error
                if(resourceItem.GetType() == typeof(ResourceString) && 
                    ((ResourceString)resourceItem).Text == string.Empty) err = false;

                // An item that still resolves to no value is flagged even if the steps above
                // succeeded.
                if(resourceItem.GetType() == typeof(ResourceImage) &&
                    ((ResourceImage)resourceItem).Image == null) err = false;
            
                if(resourceItem.GetType() == typeof(ResourceIcon) &&
                    ((ResourceIcon)resourceItem).Icon == null) err = false;

                // A constant in use sets err to true whatever the value checks found; otherwise
                // any constant applied earlier is cleared to null.
                try 
                {
                    // set constant values if needed
                    if(constantUsed )
                    {
                        // image/icons
                        if(resourceItem.GetType() == typeof(ResourceIcon)) ((ResourceIcon)resourceItem).ConstantIcon  = constantIcon;
                        if(resourceItem.GetType() == typeof(ResourceImage)) ((ResourceImage)resourceItem).ConstantImage  = constantImage;
                        // strings
                        if(resourceItem.GetType() == typeof(ResourceString)) ((ResourceString)resourceItem).ConstantText	= constantText;
                        err = true;
                    }  
                    else 
                    {
                        // image/icons
                        if(resourceItem.GetType() == typeof(ResourceIcon)) ((ResourceIcon)resourceItem).ConstantIcon  = null;
                        if(resourceItem.GetType() == typeof(ResourceImage)) ((ResourceImage)resourceItem).ConstantImage  = null;
                        // strings
                        if(resourceItem.GetType() == typeof(ResourceString)) ((ResourceString)resourceItem).ConstantText	= null;
                    }
                } catch {err = false;}
				
                // is there error or not
                if(!err) 
                {
                        SetError(false);
                        errorDisplayed			= true;
                } 
                else 
                {
                    SetError(true);
                    errorDisplayed			= false;
                }
				
                // note that this resource item has changed
                DDPResourceItemWrapperManager.GetInstance().UpdateRelatedWrappers(this);
            
            } catch(Exception e) {
                throw(new UpdateResourceItemException(e.Message, e));
            }
		}

		public void Destroy() {
            DDPResourceItemWrapperManager.GetInstance().UnRegisterResourceItemWrapper(this);
		}
		
		/// <summary>
		/// When clear is true the node shows the object's own icon and text, otherwise the shared
		/// error icon and string.
		/// </summary>
		private void SetError(bool clear) {
            errorDisplayed	= true;
            DDPMenuEditorTreeNode parentNode = parent.Node;

            #region dealing with ActionSubListItems
            // special case for ActionSubListItems
			if(parent.WrappedObject.GetType().IsSubclassOf(typeof(ActionSubListItem))) 
            {
                if(clear)
                {
                    parentNode.Icon = ((ActionSubListItem)parent.WrappedObject).Icon.Icon;
                    parentNode.Text = ((ActionSubListItem)parent.WrappedObject).Text.Text;
                } 
                else 
                {
                    parentNode.Icon = errorIcon.Icon;
                    parentNode.Text = errorString.Text;
                }

                return;
            }
			#endregion
			
            #region the rest...
            // check for action
			Action currentAction = parent.WrappedObject as Action;
				
            // if it's not an action then exit
			if(currentAction == null) return;
	
			// Finds every node related through the action's GUID; each element is cast to
			// DDPMenuEditorTreeNode and used directly, so an element of another type throws.
			ArrayList relatedNodes 				= DDPMenuEditorNodeManager.GetInstance().GetAllRelatedNodes(currentAction.GUID);
	
			Icon	toolTipIcon				= null;
            string  tipText					= string.Empty;

			if(!clear) 
            {
				toolTipIcon					= errorIcon.Icon;
				tipText						= errorString.Text;

                // register the invalid action
				DDPActionErrorManager.GetInstance().RegisterInvalidAction(parent as DDPActionWrapper);

			} 
            else 
            {
                // we want to set the Action Icon if it's valid
				toolTipIcon					= currentAction.Icon.Icon;
				tipText						= currentAction.Text.Text;

                // unregister the action when it becomes valid
				DDPActionErrorManager.GetInstance().UnRegisterInvalidAction(parent as DDPActionWrapper);

            }

			for(int i = 0; i < relatedNodes.Count; i++) {
				DDPMenuEditorTreeNode node		= relatedNodes[i] as DDPMenuEditorTreeNode;
				node.Text						= tipText;
				node.Icon						= toolTipIcon;
			}

	
			// The parent node is updated after the related nodes, so it shows the same icon and
			// text.
			parentNode.Icon							= toolTipIcon;
			parentNode.Text							= tipText;
		#endregion
		}

		private void OnOverridden() {
			// With no subscribers the event is null and nothing is raised.
			if(PropertyOverridden != null)
				PropertyOverridden(this, EventArgs.Empty);
		}

		/// <summary>
		/// When the shared error icon changes, only the parent node is refreshed, and only while
		/// this wrapper shows an error.
		/// </summary>
		private void errorIcon_ResourceItemChanged(ResourceItem sender, EventArgs args) {
			if(errorDisplayed && parent != null) {
				DDPMenuEditorTreeNode parentNode = parent.Node;
				parentNode.Icon						= errorIcon.Icon;
			}
		}

		private void errorString_ResourceItemChanged(ResourceItem sender, EventArgs args) {
			if(errorDisplayed && parent != null) {
				DDPMenuEditorTreeNode parentNode = parent.Node;
				parentNode.Text						= errorString.Text;
			}
		}
	}
}
