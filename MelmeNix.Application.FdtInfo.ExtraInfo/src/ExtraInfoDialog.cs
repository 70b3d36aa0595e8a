/*
 * Collects the name, version and description of a set of assemblies and shows them as rows in the
 * dialog's grid. Three entries come from assemblies that define types referenced here at compile
 * time. Others come from the assemblies named in protocol and transformer manifest files in a
 * machine-wide folder. Each manifest is deserialized, its assembly is loaded by file path or by
 * strong name, and the assembly's attributes are read. Any entry that throws along the way is
 * silently left out, so the grid shows whatever could be read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using System.IO;
using Fdt;
using Fdt.Dtm;
using Fdt.Deployment;
using Fdt.Transformers;

namespace MelmeNix.Application.FdtInfo.ExtraInfo
{
    public partial class ExtraInfoDialog : Form
    {
        /// <summary>
        /// InitializeComponent must run first, because GetAssemblyInfos assigns
        /// versionsTable.DataSource and the grid does not exist until the designer code creates it.
        /// </summary>
        public ExtraInfoDialog()
        {
            InitializeComponent();
            
            GetAssemblyInfos();
        }

        /// <summary>
        /// This method gathers all of the assembly info of infterest,
        /// and adds the info to the DatagridView.
        /// </summary>
        private void GetAssemblyInfos()
        {
            List<InstalledAssemblyInfo> infos = new List<InstalledAssemblyInfo>();

            InstalledAssemblyInfo info;

            //
            // First, go through the bare necessities.  These are
            // some of the types that will definitely exist and which
            // are pertinant to this purpose.
            //

            try
            {
                // The open generic type still resolves to the assembly that defines it; each of
                // these try blocks swallows any exception so one failed lookup does not stop the
                // others.
                info = GetInfoForType(typeof(FdtDatatype<>));
                infos.Add(info);
            }
            catch
            {
            }
            
            try
            {
                info = GetInfoForType(typeof(IDtm));
                infos.Add(info);
            }
            catch
            {
            }

            try
            {
                info = GetInfoForType(typeof(FdtException));
                infos.Add(info);
            }
            catch
            {
            }

            //
            // Next look through the Protocol.Manifest and Transformer.Manifest
            // files to get some info, and add that info to the list.
            //

            string commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Appends the FDT\Protocols subfolder to the machine-wide application data folder;
            // both manifest searches below use this one directory.
            commonAppData = Path.Combine(commonAppData, "FDT\\Protocols");

            // When the folder is missing, the list holds only the entries from the three types
            // above.
            if (Directory.Exists(commonAppData))
            {
                // Only files directly in the folder match; manifests in subfolders are not read.
                string[] protocolFiles = Directory.GetFiles(commonAppData, "*.protocol.manifest", SearchOption.TopDirectoryOnly);
                foreach (string protocolFileName in protocolFiles)
                {
                    try
                    {
                        // Malformed XML or a root element that does not match the contract throws
                        // here, and the catch below skips just this file.
                        ProtocolManifest protocolManifest = Deserialize<ProtocolManifest>(protocolFileName);
                        
                        // Load the assembly, and get the version information.  Add that information
                        // to the list of assembly info objects.

                        Assembly assembly = LoadAssembly(protocolManifest.AssemblyInfo);
                        InstalledAssemblyInfo infoProtocol = GetInfoForAssembly(assembly);

                        infos.Add(infoProtocol);
                    }
                    catch
                    {
                        // go on.
                    }
                }

                // Same steps as the protocol loop, applied to transformer manifests; these rows
                // follow all protocol rows.
                string[] transformerFiles = Directory.GetFiles(commonAppData, "*.transformer.manifest", SearchOption.TopDirectoryOnly);
                foreach (string transformerFileName in transformerFiles)
                {
                    try
                    {
                        TransformerManifest transformerManifest = Deserialize<TransformerManifest>(transformerFileName);
                        
                        // Load the assembly, and get the version information.  Add that information
                        // to the list of assembly info objects.

                        Assembly assembly = LoadAssembly(transformerManifest.AssemblyInfo);
                        InstalledAssemblyInfo infoTransformer = GetInfoForAssembly(assembly);

                        infos.Add(infoTransformer);
                    }
                    catch
                    {
                        // go on.
                    }
                }
            }

            // Binding the list directly replaces the designer's binding source; because
            // AutoGenerateColumns is off, only the three columns bound to Name, Version and
            // Description appear.
            versionsTable.DataSource = infos;
        }

        #region helper methods for encapsulation

        /// <summary>
        /// Adds ".dll" unless the extension already is ".dll" in any letter case: "Foo.Bar" becomes
        /// "Foo.Bar.dll", while "Foo.DLL" is kept. It throws if the resulting file does not exist.
        /// </summary>
        private string GetAssemblyPath(string path, string assemblyName)
        {
            string fullPath = Path.Combine(path, assemblyName);
            string extension = Path.GetExtension(fullPath);
            if (String.Compare(extension, ".dll", true) != 0)
            {
                fullPath += ".dll";
            }

            if (!File.Exists(fullPath))
            {
                string msg = String.Format(CultureInfo.InvariantCulture, "Assembly does not exist: {0}", fullPath);
                throw new InvalidOperationException(msg);
            }

            return fullPath;
        }

        private Assembly LoadAssembly(AssemblyInfo assemblyInfo)
        {
            string assemblyString;
            Assembly assembly;

            // Only an absolute file URI takes the path branch; a null, relative or non-file URI
            // falls through to loading by strong name.
            if (assemblyInfo.Path != null &&
                assemblyInfo.Path.IsAbsoluteUri &&
                assemblyInfo.Path.IsFile)
            {
                assemblyString = GetAssemblyPath(assemblyInfo.Path.LocalPath, assemblyInfo.Name);
                try
                {
                    assembly = Assembly.LoadFrom(assemblyString);
                }
                catch (Exception ex)
                {
                    string msg = String.Format(CultureInfo.InvariantCulture,
                        "Could not load assembly {0}",
                        assemblyString);
                    
                    // The load failure is wrapped with the full path, and the original exception
                    // is kept as the inner exception.
                    throw new InvalidOperationException(msg, ex);
                }
            }
            else
            {
                assemblyString = String.Format(CultureInfo.InvariantCulture,
                    "{0}, Version={1}, Culture=neutral, PublicKeyToken={2}",
                    assemblyInfo.Name,
                    assemblyInfo.Version.ToString(4),
                    assemblyInfo.PublicKeyToken);
                
                assembly = Assembly.Load(assemblyString);
            }

            return assembly;
        }

        private InstalledAssemblyInfo GetInfoForType(Type type)
        {
            Assembly assembly = type.Assembly;
            InstalledAssemblyInfo info = GetInfoForAssembly(assembly);

            return info;
        }

        private InstalledAssemblyInfo GetInfoForAssembly(Assembly assembly)
        {
            InstalledAssemblyInfo info = new InstalledAssemblyInfo();

            info.Name = assembly.GetName().Name;
            info.Version = assembly.GetName().Version.ToString(4);

            // Attributes inherited from other types are not searched. When the attribute is
            // absent, Description keeps its default value.
            AssemblyDescriptionAttribute description = assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false).FirstOrDefault() as AssemblyDescriptionAttribute;
            if (description != null)
            {
                info.Description = description.Description;
            }

            return info;
        }

        /// <summary>
        /// Uses DataContractSerializer, so T must match the file's root data contract. The using
        /// blocks close the file even when ReadObject throws.
        /// </summary>
        private static T Deserialize<T>(String xmlFileName) where T : class
        {
            Type type = typeof(T);

            T manifest;
            using (StreamReader reader = new StreamReader(xmlFileName))
            {
                using (XmlReader xmlReader = XmlReader.Create(reader))
                {
                    DataContractSerializer serializer = new DataContractSerializer(type);
                    manifest = (T)serializer.ReadObject(xmlReader);
                }
            }

            return manifest;
        }

        #endregion

        /// <summary>
        /// The button's DialogResult already ends a modal session; calling Close also closes the
        /// form when it was opened without ShowDialog.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
