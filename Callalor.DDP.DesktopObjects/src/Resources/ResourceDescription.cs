using System;
using System.Globalization;
using System.Drawing;

using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Resources
{
  /// <summary>
  /// Summary description for ResourceDescription.
  /// </summary>
  public abstract class ResourceDescription : DesktopObject
  {
    #region constructors

    protected internal ResourceDescription() : base()
    {
    }

    protected internal ResourceDescription(DesktopObject parent) : base(parent)
    {
    }

    #endregion // constructors

    #region framework methods

    public event CultureChangedEventHandler CultureChanged;

    /// <summary>
    /// The returned string is bound to this description, so its token is later translated through
    /// this object.
    /// </summary>
    public virtual ResourceString CreateString(string token)
    {
      try
      {
        // create localisable string instance
        ResourceString localisableString = new ResourceString();
        
        // assign the given token
        localisableString.Token = token;

        // set the resource description object
        localisableString.ResourceDescription.SetByObject(this);

        return localisableString;
      }
      catch(Exception e)
      {
        // Any failure while building the string, including in Token or SetByObject, is wrapped
        // with the resource type, and the cause is kept as inner exception.
        throw new CreateLocalisableResourceException(CreateLocalisableResourceException.ResourceType.StringResource, e);
      }
    }

    public virtual ResourceImage CreateImage(string token)
    {
      try
      {
        // create localisable image instance
        ResourceImage localisableImage = new ResourceImage();

        // assign the given token
        localisableImage.Token = token;

        // set the resource description object
        localisableImage.ResourceDescription.SetByObject(this);

        return localisableImage;
      }
      catch(Exception e)
      {
        throw new CreateLocalisableResourceException(CreateLocalisableResourceException.ResourceType.ImageResource, e);
      }
    }

    public virtual ResourceIcon CreateIcon(string token)
    {
      try
      {
        // create localisable icon instance
        ResourceIcon localisableIcon = new ResourceIcon();

        // assign the given token
        localisableIcon.Token = token;

        // set the resource description object
        localisableIcon.ResourceDescription.SetByObject(this);

        return localisableIcon;
      }
      catch(Exception e)
      {
        throw new CreateLocalisableResourceException(CreateLocalisableResourceException.ResourceType.IconResource, e);
      }
    }

    internal string TranslateString(string token)
    {
      return InternalTranslateString(token);
    }

    internal Image TranslateImage(string token)
    {
      return InternalTranslateImage(token);
    }

    internal Icon TranslateIcon(string token)
    {
      return InternalTranslateIcon(token);
    }

    #endregion  // framework methods

    #region framework methods (to be overriden)

    /// <summary>
    /// The base yields an empty string and the image and icon variants yield null; subclasses
    /// override these to supply real lookups.
    /// </summary>
    protected virtual string InternalTranslateString(string token)
    {
      return String.Empty;
    }

    protected virtual Image InternalTranslateImage(string token)
    {
      return null;
    }

    protected virtual Icon InternalTranslateIcon(string token)
    {
      return null;
    }

    /// <summary>
    /// OnCultureChanged is invoked when the culture has been changed.
    /// </summary>
    /// <param name="newCulture"></param>
    protected virtual void OnCultureChanged(CultureInfo newCulture)
    {
      if(CultureChanged!=null)
        CultureChanged(this, new CultureChangedEventArgs(newCulture));
    }

    /// <summary>
    /// Tells all children to fire a CultureChanged event if they like to.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    protected void CultureChangedEventHandler(object sender, CultureChangedEventArgs args)
    {
      OnCultureChanged(args.CurrentCulture);
    }

    #endregion // framework methods (to be overriden)
  }
}
