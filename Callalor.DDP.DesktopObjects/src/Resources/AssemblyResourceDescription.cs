using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Xml;

using Callalor.DDP.FoundationObjects.Localization;

namespace Callalor.DDP.DesktopObjects.Resources
{
  /// <summary>
  /// A resource description that loads its resources from a named assembly.
  /// </summary>
  public class AssemblyResourceDescription : ResourceDescription
  {
    #region protected member variables

    private string _assembly = String.Empty;
    private string _baseName = String.Empty;
    private AssemblyResource _languageSupportComponent;

    #endregion // protected member variables

    #region constructors

    protected internal AssemblyResourceDescription() : base()
    {
    }

    protected internal AssemblyResourceDescription(DesktopObject parent) : base(parent)
    {
    }

    #endregion // constructors

    #region properties

    public string BaseName
    {
      get
      {
        return _baseName;
      }
      // Setting the base name rebuilds the language component, which can throw ArgumentException
      // when the assembly or resource manager cannot be created.
      set
      {
        _baseName = value;
        CreateLanguageComponent();

        // raise event
        OnBaseNameChanged();
        NotifyParent(this);
      }
    }

    public string Assembly
    {
      get
      {
        return _assembly;
      }
      // Like BaseName, a failing load here throws before the change event fires or the parent is
      // notified.
      set
      {
        _assembly = value;
        CreateLanguageComponent();

        // raise event
        OnAssemblyChanged();
        NotifyParent(this);
      }
    }

    #endregion // properties

    #region methods

    /// <summary>
    /// Builds the translation component only once the object is creating or created and both names
    /// are set; otherwise the old component, if any, is kept.
    /// </summary>
    private void CreateLanguageComponent()
    {
      if((State!=DesktopObjectState.Created)&&(State!=DesktopObjectState.Creating))
        return;

      if(_baseName==String.Empty)
        return;

      if(_assembly==String.Empty)
        return;

      // create the named assembly resource
      System.Reflection.Assembly assembly;
      try
      {
        // Assembly.Load takes a display name, not a file path.
        assembly = System.Reflection.Assembly.Load(_assembly);
      }
      catch (Exception e)
      {
        throw new ArgumentException("The assembly "+_assembly+" cannot be loaded.", e);
      }

      // create a resource manager
      ResourceManager aManager;
      try
      {
        aManager = new ResourceManager(_baseName, assembly);
      }
      catch (Exception e)
      {
        throw new ArgumentException("Could not create a ResourceManager instance based on the given args.", e);
      }

      // The loaded assembly is also registered globally before the component is made, so global
      // lookups can reach it.
      GlobalResourceManager.UpdateResourceAssembly(assembly);
      _languageSupportComponent = (AssemblyResource) GlobalResourceManager.GetInstance().CreateLocalizationManager(LocalizationManagerTypes.AssemblyResource);
      _languageSupportComponent.SetAssembly(aManager);
    }

    #endregion // methods

    #region events

    /// <summary>
    /// This event is fired when the base name has been changed.
    /// </summary>
    public event EventHandler BaseNameChanged;

    /// <summary>
    /// This event is fired when the assembly has been changed.
    /// </summary>
    public event EventHandler AssemblyChanged;

    /// <summary>
    /// This event is fired when the base name has been changed.
    /// </summary>
    protected virtual void OnBaseNameChanged()
    {
      if(BaseNameChanged!=null)
        BaseNameChanged(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// This event is fired when the assembly has been changed.
    /// </summary>
    protected virtual void OnAssemblyChanged()
    {
      if(AssemblyChanged!=null)
        AssemblyChanged(this, System.EventArgs.Empty);
    }

    #endregion // events

    #region framework methods

    /// <summary>
    /// Deserialize sets the fields without the property setters, so this is where a loaded
    /// description first gets its component.
    /// </summary>
    protected internal override void PreCreate()
    {
      base.PreCreate ();
      CreateLanguageComponent();
    }

    /// <summary>
    /// Releases the global manager held by this object's own component.
    /// </summary>
    protected internal override void PostDestroy()
    {
      base.PostDestroy ();
      if(this._languageSupportComponent!=null)
        _languageSupportComponent.RemoveGlobalManager();
    }

    /// <summary>
    /// Returns an empty string while no component exists, such as before creation or with a name
    /// missing.
    /// </summary>
    protected override string InternalTranslateString(string token)
    {
      if(this._languageSupportComponent==null)
        return String.Empty;
      else
        return _languageSupportComponent.TranslateString(token);
    }

    protected override Image InternalTranslateImage(string token)
    {
      if(this._languageSupportComponent==null)
        return null;
      else
        return _languageSupportComponent.TranslateImage(token);
    }

    protected override Icon InternalTranslateIcon(string token)
    {
      if(this._languageSupportComponent==null)
        return null;
      else
        return _languageSupportComponent.TranslateIcon(token);
    }

    protected internal override void CopyTo(DesktopObject destination)
    {
      AssemblyResourceDescription destinationDescription = (AssemblyResourceDescription) destination;
      destinationDescription._baseName = _baseName;
      destinationDescription._assembly = _assembly;
      // The destination builds its own component from the copied names (at once when it is
      // created, else in PreCreate), so destroying either object releases only its own.
      destinationDescription.CreateLanguageComponent();
      base.CopyTo (destination);
    }

    /// <summary>
    /// Part of the XML serialization mechanism, called within the Deserialize method. Handles
    /// the namespace and private properties of the local class.
    /// </summary>
    /// <param name="reader">The XLM reader instance.</param>
    protected internal override void Deserialize (XmlReader reader)
    {
      // Fields are set directly so no component is built and no events fire while reading; a
      // missing attribute gives the default passed here.
      _baseName = _xmlHelper.ReadStringAttribute("BaseName", reader, String.Empty);
      _assembly = _xmlHelper.ReadStringAttribute("Assembly", reader, String.Empty);
      base.Deserialize (reader);
    }

    /// <summary>
    /// Part of the XML serialization mechanism, called within the Serialize method. Handles
    /// the namespace and private properties of the local class.
    /// </summary>
    /// <returns>A value indicating whether the object has at least one property to be seria-
    /// lized.</returns>
    protected internal override bool HasPropertiesToWrite()
    {
      // Properties are written only when both names are present; if either is missing nothing is
      // written for this object.
      if((String.IsNullOrEmpty(_baseName))||(String.IsNullOrEmpty(_assembly)))
        return false;
      else
        return true;
    }

    /// <summary>
    /// Part of the XML serialization mechanism, called within the WriteXml method. Handles
    /// the namespace and private properties of the local class.
    /// </summary>
    /// <param name="xmlWriter">The XML writer instance.</param>
    protected internal override void WriteProperties (XmlWriter xmlWriter)
    {
      base.WriteProperties (xmlWriter);
      _xmlHelper.WriteAttribute("BaseName", xmlWriter, _baseName, string.Empty);
      _xmlHelper.WriteAttribute("Assembly", xmlWriter, _assembly, string.Empty);
      base.WriteChildListProperties (xmlWriter);
    }

    /// <summary>
    /// Part of the XML serialization mechanism, called within the WriteXml method.
    /// Returns the name of the XML element representing the instance of the local class.
    /// </summary>
    /// <returns>The name of the XML element as a string.</returns>
    protected internal override string GetXmlElement()
    {
      return "AssemblyResourceDescription";
    }

    #endregion  // framework methods
  }
}
