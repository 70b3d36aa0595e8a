using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;

using Callalor.DDP.DesktopServices.AboutBoxManager;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.AboutBoxManager
{
  /// <summary>
  /// Lader für die Konfigurationsdateien der AboutBox.
  /// </summary>
  public class AboutBoxConfigurationLoader
	{
    /// <summary>
    /// Holds DDPAssemblyComponentInfo entries in the order ProcessComponent adds them; only the
    /// public Components and GetComponents hand out typed copies.
    /// </summary>
    protected System.Collections.ArrayList      componentArray;
    protected DDPAssemblyComponentInfo       mainComponent;
    private XmlSchemaSet                     _xsc;
    private bool                             _validationFailed;
    private readonly List<string>            _validationErrors = new List<string>();
    /// <summary>
    /// Fixed once in the constructor; LoadSchemaFile reads it, so the path must be set before that
    /// call.
    /// </summary>
    private readonly string                  _schemaFile = string.Empty;
    private IConfigurationFileManager        _configFileManager;

    /// <summary>
    /// Konstruktor
    /// </summary>
    public AboutBoxConfigurationLoader()
    {
      // get the path to the schema file
      _schemaFile = Path.Combine(ConfigurationFileManager.SchemaDirectoryPath, "DDP.AboutBox.xsd");

      componentArray = new System.Collections.ArrayList();
      // Throws FileNotFoundException when the schema is missing, so a loader can never exist
      // without a schema set to validate against.
      LoadSchemaFile();



    }

    #region Load configuration

    /// <summary>
    /// Konfigurationsdatei der AboutBox laden und evaluieren.
    /// </summary>
    /// <param name="configFile">Dateinamen der AboutBox Konfigurationsdatei.</param>
    /// <param name="processOnlyAdvanced">Nur Erweiterte Informationen verarbeiten.</param>
    public void LoadConfiguration(string configFile, bool processOnlyAdvanced)
    {
      // Reset per call, because validation errors are only signalled through the event handler
      // flag; _validationErrors is not cleared, so messages from earlier calls on the same loader
      // stay in the list.
      _validationFailed = false;

      // Every failure below, including the FileNotFoundException and the validation XmlException,
      // is wrapped into one XmlException carrying the file name, which is the only type callers
      // catch.
      try
      {
        FileInfo fileInfo = new FileInfo(configFile);
        if (!fileInfo.Exists)
        {
          throw new FileNotFoundException(fileInfo.FullName);
        }

        // create configured reader
        XmlReaderSettings readerSettings = new XmlReaderSettings();
        readerSettings.ValidationType = ValidationType.Schema;
        readerSettings.Schemas = _xsc;
        readerSettings.ValidationEventHandler += new ValidationEventHandler(XMLValidationEventHandler);

        // The reader is not disposed here, so the file handle stays open until the reader is
        // collected.
        XmlReader reader = XmlReader.Create(fileInfo.FullName, readerSettings);

        // create XML Document from reader
        XmlDocument xmlDoc = new XmlDocument();
        // Validation runs while loading; errors do not throw, they only set _validationFailed
        // through XMLValidationEventHandler.
        xmlDoc.Load(reader);

        // Warnings alone never reach this point as a failure; only Error severity sets the flag.
        if (_validationFailed)
        {
          throw new XmlException(BuildXMLValidationExceptionList());
        }

        // suche nach Hauptkomponente (MainComponent) 
        XmlNode mainComponentNode = xmlDoc.SelectSingleNode("DDP/AboutBoxInfo/MainComponent");
        // In advanced-only mode the main component is skipped entirely, so MainComponent stays
        // null for such files.
        if (mainComponentNode != null && !processOnlyAdvanced)
        {
          ProcessMainComponent(mainComponentNode);
        }

        // jetzt alle Komponenten auflisten
        XmlNodeList components = xmlDoc.SelectNodes("//Component");
        if (components != null)
        {
          foreach (XmlNode componentNode in components)
          {
            // Components that fail to load are still added, with IsValid false, so the list always
            // has one entry per accepted node.
            this.ProcessComponent(componentNode, processOnlyAdvanced);
          }
        }
      }
      catch (Exception exception)
      {
        // The inner exception keeps the real cause; ReadConfigurationFiles shows both messages.
        throw new XmlException(AboutBoxManager.LoadString("InvalidXml") + configFile, exception);
      }
    }

    /// <summary>
    /// Gibt ein fertiges Array aller geladenen Komponenten zurück.
    /// </summary>
    /// <returns>Das fertige Array.</returns>
    public DDPAssemblyComponentInfo[] GetComponents()
    {
      int components = componentArray.Count;
      DDPAssemblyComponentInfo[] componentInfos = new DDPAssemblyComponentInfo[components];
      for (int i = 0; i < components; ++i)
        componentInfos[i] = (DDPAssemblyComponentInfo)componentArray[i];

      return componentInfos;
    }

    /// <summary>
    /// Returns the Components.
    /// </summary>
    public DDPAssemblyComponentInfo[] Components
    {
      get
      {
        int components = componentArray.Count;
        DDPAssemblyComponentInfo[] componentInfos = new DDPAssemblyComponentInfo[components];
        for (int i = 0; i < components; ++i)
          componentInfos[i] = (DDPAssemblyComponentInfo)componentArray[i];

        return componentInfos;
      }
    }

    /// <summary>
    /// Returns the Main component.
    /// </summary>
    public DDPAssemblyComponentInfo MainComponent
    {
      get { return mainComponent; }
    }

    /// <summary>
    /// Verarbeitung eines einzelnen Konfigurationselementes
    /// </summary>
    /// <param name="componentNode">Konfigurationselement</param>
    /// <param name="processOnlyAdvanced">Nur erweiterte Informationen verarbeiten</param>
    private void ProcessComponent(XmlNode componentNode, bool processOnlyAdvanced)
    {
      if (componentNode == null)
      {
        return;
      }

      // Komponenten Assembly
      string compAssembly = componentNode.Attributes.GetNamedItem("assembly").Value;

      // eventuell noch extraInfo Klasse
      string extraInfoClass = string.Empty;
      XmlNode extraInfoClassAttribute = componentNode.Attributes.GetNamedItem("type");

      if (extraInfoClassAttribute != null)
      {
        extraInfoClass = extraInfoClassAttribute.Value;
      }

      // ist die Komponente nur für Developerversionen gedacht?
      bool advancedInfo = false;
      XmlNode advancedNode = componentNode.Attributes.GetNamedItem("advanced");
      if (advancedNode != null)
      {
        string attributeValue = advancedNode.Value;
        // Only "true" or "1", in any case, count as advanced; any other value, including "yes",
        // means false.
        advancedInfo = attributeValue.ToLower() == "true" || attributeValue.ToLower() == "1";
      }

      // don't process the entry if only advanced entries should be processed
      if (processOnlyAdvanced && !advancedInfo)
      {
        return;
      }

      // build complete path from assembly name
      string compPath = Path.Combine(ConfigurationFileManager.BinPath, compAssembly);

      // Versuche Komponente zu laden.
      Assembly loadedAssembly;
      try
      {
        // A missing or unloadable file is not an error here: only these three exception types are
        // caught and turn into an invalid entry, anything else propagates to LoadConfiguration.
        loadedAssembly = Assembly.LoadFrom(compPath);
      }
      catch (ArgumentException)
      {
        // komponente ist nicht vorhanden - so what!
        loadedAssembly = null;
      }
      catch (IOException)
      {
        loadedAssembly = null;
      }
      catch (BadImageFormatException)
      {
        loadedAssembly = null;
      }

      // DDPAssemblyComponentInfo erzeugen 
      DDPAssemblyComponentInfo info = new DDPAssemblyComponentInfo();

      // File, Advanced and ExtraInfo are set even for components that failed to load, so the
      // dialog can still list them.
      info.File = compPath;
      info.Advanced = advancedInfo;
      info.ExtraInfo = extraInfoClass;

      if (loadedAssembly != null)
      {
        FillWithAssemblyInfo(loadedAssembly, info);

        // assoziierte Dateien suchen
        string query = "//Component[@assembly='" + compAssembly + "'] /AssociatedFiles/FileList";
        XmlNodeList assocFilesList = componentNode.SelectNodes(query);
        if (assocFilesList != null)
        {
          foreach (XmlNode assocFileNode in assocFilesList)
          {
            // Throws NullReferenceException when a FileList has no location attribute.
            string localization = assocFileNode.Attributes.GetNamedItem("location").Value;
            info.AddAssociatedFile(localization);
          }
        }
      }
      else
      {
        info.IsValid = false;
      }

      // zur Array Liste hinzufügen
      componentArray.Add(info);
    }

    /// <summary>
    /// Verarbeitung des Konfigurations-Elementes 'MainComponent'.
    /// </summary>
    /// <param name="componentNode">Konfigurationselement 'MainComponent'.</param>
    private void ProcessMainComponent(XmlNode componentNode)
    {
      if (componentNode == null)
      {
        return;
      }

      string compAssembly = componentNode.Attributes.GetNamedItem("assembly").Value;

      Assembly loadedAssembly = null;
      try
      {
        // Combined inside the try so a bad path also ends in the message box rather than an
        // exception.
        compAssembly = Path.Combine(ConfigurationFileManager.BinPath, compAssembly);
        loadedAssembly = Assembly.LoadFrom(compAssembly);
      }
      catch
      {
        string text = AboutBoxManager.LoadString("LoadAssemblyFailed") + " (" + compAssembly + ")";
        System.Windows.Forms.MessageBox.Show(text, AboutBoxManager.LoadString("AboutBoxErrorTitle"));
      }

      if (loadedAssembly == null)
      {
        return;
      }


      // DDPAssemblyComponentInfo erzeugen 
      DDPAssemblyComponentInfo info = new DDPAssemblyComponentInfo();
      info.File = compAssembly;
      FillWithAssemblyInfo(loadedAssembly, info);

      // gibt es eine Klasse für die ExtraInfo
      XmlNode extraInfoClassAttribute = componentNode.Attributes.GetNamedItem("type");
      if (extraInfoClassAttribute != null)
      {
        // CreateInstance with ignoreCase true returns null for an unknown type name, and the
        // as-cast gives null for a type not implementing IExtraInfo, so ExtraInfoInstance may be
        // null.
        info.ExtraInfoInstance = loadedAssembly.CreateInstance(extraInfoClassAttribute.Value, true) as IExtraInfo;
      }

      // jetzt das Ergebnis merken
      mainComponent = info;
    }
    #endregion

    //\\  private methods

    /// <summary>
    /// füllt das info-Struct mit den gelesenen Werten des assemblies auf
    /// </summary>    
    private static void FillWithAssemblyInfo(Assembly loadedAssembly, DDPAssemblyComponentInfo info)
    {
      if (loadedAssembly == null || info == null)
      {
        return;
      }

      // Laut ct 03/2005 Seite 50 koennen assemblies mehrere attribute mit 
      // gleichem Namen enthalten.
      // Dann gibt ein Aufruf von GetCustomAttribute nur das erste Element zurueck
      // Also besser alle Attribute bekommen
      object[] attrs = loadedAssembly.GetCustomAttributes(true);
      foreach (object attr in attrs)
      {
        try
        {
          // Die Attribute einfuegen
          info.AddAttribute(attr);
        }
        catch (Exception e)
        {
          // One bad attribute is reported and skipped; the remaining attributes are still added.
          StringBuilder suchde = new StringBuilder("There was a problem with the custom attribute of type ");
          suchde.AppendLine(attr.GetType().ToString());
          suchde.Append("In the assembly with the name ");
          suchde.AppendLine(loadedAssembly.FullName);
          suchde.AppendLine("Check the inner exception for details!");
          ExceptionReport.DoReport(new Exception(suchde.ToString(), e));
        }
      }


    }

    /// <summary>
    /// handles validation events
    /// </summary>
    private void XMLValidationEventHandler(object sender, ValidationEventArgs args)
    {

      switch (args.Severity)
      {
        case XmlSeverityType.Error:
          _validationErrors.Add("ERROR: " + args.Message);
          _validationFailed = true;
          break;
        case XmlSeverityType.Warning:
          _validationErrors.Add("WARNING: " + args.Message);
          break;
      }
    }

    /// <summary>
    /// loads the required XML-Schema
    /// </summary>
    private void LoadSchemaFile()
    {
      _xsc = new XmlSchemaSet();

      FileInfo schemaFile = new FileInfo(_schemaFile);

      if (schemaFile.Exists)
        _xsc.Add(null, schemaFile.FullName);
      else
      {
        string fileNotFound = AboutBoxManager.LoadString("SchemaNotFound");
        fileNotFound = fileNotFound + ": " + schemaFile.FullName;
        throw new FileNotFoundException(fileNotFound);
      }
    }

    /// <summary>
    /// Returns the validation error list.
    /// </summary>
    private string BuildXMLValidationExceptionList()
    {
      StringBuilder str = new StringBuilder();

      foreach (string message in _validationErrors)
      {
        // Each message gets a leading newline, so the text starts on its own line after the
        // InvalidXml prefix.
        str.Append("\n");
        str.Append(message);
      }
      return str.ToString();
    }

    /// <summary>
    /// Gets the service object of ConfigurationFileManager
    /// </summary>
    private IConfigurationFileManager ConfigurationFileManager
    {
      get
      {
        // Looked up once on first use and cached; the constructor already needs it for
        // SchemaDirectoryPath.
        if (_configFileManager == null)
        {
          // Service IConfigurationFileManager holen
          object obj = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID);
          _configFileManager = obj as IConfigurationFileManager;
          if (_configFileManager == null)
          {
            throw new DDPApplicationException("IConfigurationFileManager not available !");
          }
        }
        return _configFileManager;
      }
    }

    
  }
}
