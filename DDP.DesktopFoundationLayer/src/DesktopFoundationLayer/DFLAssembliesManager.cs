/*
 * Decides how desktop applications are started: either from a merged loading sequence file plus
 * one merged assembly, or by processing the configuration documents. The constructor derives the
 * file names from the desktop extension and turns on the merged path only when the loading
 * sequence file already exists. StartUp then either loads the merged assembly and reads the
 * sequence file, loading each entry from that assembly, or processes the main config document and
 * then each application's config document in order.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;

using Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;
#endregion

namespace Callalor.DDP.DesktopFoundationLayer {

  /// <summary>
  /// manages all assemblies: load sequence, resource, merge assemblies and resource files
  /// </summary>
  public sealed class DFLAssembliesManager
  {
    private readonly bool _createMergedAssembly;
    private readonly bool _useMergedLoadingSequence;

    private readonly IConfigurationFileManager _configManager;
    
    private readonly string _loadingSeqFileName;
    private readonly string _mergedAssemblyPath;
    private readonly string _mergedResourceFile;

    private Assembly _mergedAssembly;

    public DFLAssembliesManager(bool createMergedAssembly, string desktopExtension) {
      _createMergedAssembly = false;

      _configManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
      if (_configManager == null) {
        // Without the configuration manager no paths can be built, so construction fails with
        // DDPApplicationException.
        throw new DDPApplicationException("IConfigurationFileManager not available !");
      }
      StringBuilder configFileName = new StringBuilder("DDP.");
      configFileName.Append(desktopExtension);
      configFileName.Append("MergedLoadingSequence.xml");

      // For a desktop extension Foo this gives DDP.FooMergedLoadingSequence.xml in the config
      // directory. The extension is appended directly, so any separator must be part of it.
      _loadingSeqFileName = Path.Combine(_configManager.ConfigDirectoryPath, configFileName.ToString());

      StringBuilder mergedAssemblyName = new StringBuilder("DDP.");
      StringBuilder mergedResourceFileName = new StringBuilder("DDP.");

      mergedAssemblyName.Append(desktopExtension);

      mergedResourceFileName.Append(desktopExtension);
      mergedResourceFileName.Append("MergedAssembly.resources.dll");

      mergedAssemblyName.Append("MergedAssembly.dll");

      _mergedResourceFile = mergedResourceFileName.ToString();
      // For extension Foo this gives DDP.FooMergedAssembly.dll under the bin path, while the
      // resource file keeps the bare name DDP.FooMergedAssembly.resources.dll with no directory.
      _mergedAssemblyPath = Path.Combine(_configManager.BinPath, mergedAssemblyName.ToString());

      if (!_createMergedAssembly) {
        FileInfo fileInfoLoadingSeq = new FileInfo(_loadingSeqFileName);
        if (fileInfoLoadingSeq.Exists) {
          _useMergedLoadingSequence = true;
        }
      }
    }

    #region File I/O

    private void Deserialize(DFLDesktopApplicationManager desktopApplicationManager) 
    {
      FileInfo fileInfoLoadingSeq = new FileInfo(_loadingSeqFileName);
      if (!fileInfoLoadingSeq.Exists) { return; }

      using (XmlTextReader textReader = new XmlTextReader(_loadingSeqFileName))
      {
        // With no resolver, external entities and DTDs referenced by the file are not fetched.
        textReader.XmlResolver = null;

        XmlSerializer keySerializer = new XmlSerializer(typeof(string));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(string));

        textReader.ReadStartElement("DDPApplications");
        // Each DDPApplication element holds TypeName and StartUpArguments, each wrapping a
        // serialized string. The loop ends at the closing DDPApplications tag, and an unexpected
        // element makes ReadStartElement throw XmlException.
        while (textReader.NodeType != XmlNodeType.EndElement)
        {
          textReader.ReadStartElement("DDPApplication");

          textReader.ReadStartElement("TypeName");
          string key = (string)keySerializer.Deserialize(textReader);
          textReader.ReadEndElement();

          textReader.ReadStartElement("StartUpArguments");
          string value = (string)valueSerializer.Deserialize(textReader);
          textReader.ReadEndElement();

          // Type name and arguments come back as a loader that is loaded at once, so applications
          // start in file order.
          DFLDesktopApplicationLoader mapIdToType = desktopApplicationManager.InitializeApplicationLoaders(_mergedAssemblyPath, key, value);

          LoadApplication(mapIdToType);

          textReader.ReadEndElement();
          textReader.MoveToContent();
        }
      }
    }

    private void Serialize(IXmlSerializable types) 
    {
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.Indent = true;
      using (XmlWriter writer = XmlWriter.Create(_loadingSeqFileName, settings))
      {
        // The output is indented, and its element layout comes from the given WriteXml, which must
        // match the DDPApplications format that Deserialize reads.
        types.WriteXml(writer);
      }
    }

    #endregion
    #region Assembly and resource specific methods

    #region creation

    private void CreateMergedAssembly(IEnumerable<DFLDesktopApplicationLoader> applicationLoaders) 
    {
    }

    private void MergeResourceFiles(IEnumerable<string> resourceFileList) 
    {
    }

    #endregion

    #region Loading of applications
    private void LoadApplications(IEnumerable<DFLDesktopApplicationLoader> applicationLoaders) 
    {
      Assembly mergedAssemlby;
      try
      {
        // The assembly is loaded from the merged path on each call, separately from the one
        // StartUp stores.
        mergedAssemlby = Assembly.LoadFile(_mergedAssemblyPath);
      }
      catch (Exception ex)
      {
        throw new DDPApplicationException("The assembly that contains the DDP applications can not be loaded. Start DDP again with the command line argument -CreateStartAssembly.", ex);
      }

      foreach (DFLDesktopApplicationLoader applicationLoader in applicationLoaders){
        applicationLoader.LoadApplication(mergedAssemlby, applicationLoader.TypeName);
      }
    }

    private void LoadApplication(DFLDesktopApplicationLoader applicationLoader) 
    {
      // Uses the assembly that StartUp stored, so this is only valid after StartUp has loaded the
      // merged assembly; before that the field is null.
      applicationLoader.LoadApplication(_mergedAssembly, applicationLoader.TypeName);
    }
    #endregion
    #endregion
    #region Public accessor methods

    public bool UseMergedLoadingSequence {
      // True only when the sequence file existed at construction and no merged assembly is being
      // created.
      get {return _useMergedLoadingSequence && !_createMergedAssembly;}
    }

    /// <summary>
    /// Marked obsolete as an error, so calls to this overload fail to compile. It runs the other
    /// overload and then appends the manager's loading sequence to the given list.
    /// </summary>
    [Obsolete("use StartUp(DFLDesktopApplicationManager desktopApplicationManager, DFLConfigurationFileLoader configurationFileLoader)", true)]
    public void StartUp(DFLDesktopApplicationManager desktopApplicationManager, DFLConfigurationFileLoader configurationFileLoader, ArrayList applicationLoaders) {
      StartUp(desktopApplicationManager, configurationFileLoader);

      foreach (DFLDesktopApplicationLoader applicationLoader in desktopApplicationManager.LoadingSequenceApplicationList) {
        applicationLoaders.Add(applicationLoader);
      }
    }

    public void StartUp(DFLDesktopApplicationManager desktopApplicationManager, DFLConfigurationFileLoader configurationFileLoader) {
      if (_useMergedLoadingSequence && !_createMergedAssembly){
        try { 
          // A missing or unloadable merged assembly becomes a DDPApplicationException that tells
          // the user to restart with -CreateStartAssembly.
          _mergedAssembly = Assembly.LoadFile(_mergedAssemblyPath);
        }
        catch(Exception ex) {
          throw new DDPApplicationException("The assembly that contains the DDP applications can not be loaded. Start DDP again with the command line argument -CreateStartAssembly.", ex);
        }
        Deserialize(desktopApplicationManager);
      } else {
        // process DDP.<desktopExtension>.config.xml
        desktopApplicationManager.ProcessConfigDocument(configurationFileLoader.ConfigurationFile);

        // process <applicationdir>.config.xml 
        foreach(XmlDoc.Xml doc in configurationFileLoader.SequencedApplicationConfigurationFiles) {

          if (doc != null) {
            // A failure in one application's config document is reported and the loop goes on with
            // the next one; null documents are skipped.
            try {
              desktopApplicationManager.ProcessConfigDocument(doc, !_createMergedAssembly);
            } catch (Exception e) {
              ExceptionReport.DoReport(e);
            }  
          }
        }
        
        if (_createMergedAssembly) {
          // if specified - create assembly that contains all applications - defined with DefaultApplication = true
          CreateMergedAssembly(desktopApplicationManager.LoadingSequenceApplicationList);
        }
      }
    }
    #endregion
  }
}
