namespace MelmeNix.Application.Services
{
    using MelmeNix.Application.FoundationObjects.Service;
    using MelmeNix.Runtime;
    using MelmeNix.Runtime.BackwardCompatible;
    using MelmeNix.Runtime.Callbacks;
    using System;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Reflection;
    using System.Xml;

    /// <summary>
    /// Implementation of <see cref="IFDTCONTAINERService"/>.
    /// </summary>
    [Export(typeof(IFDTCONTAINERService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal sealed class FDTContainerService : IFDTCONTAINERService
    {
        /// <summary>
        /// <c>True</c> to enable DotNetActiveXClient support for DTM Websites instead of MFC-based ActiveX Controls
        /// </summary>
        private bool _dotNetActiveXSupport;

        /// <summary>
        /// The run-time frame instance.
        /// </summary>
        private IRuntimeFrame _runtimeFrame;

        /// <summary>
        /// The FDT configuration.
        /// </summary>
        private string _xmlConfiguration;

        /// <summary>
        /// Gets or sets the environment GUI.
        /// </summary>
        /// <value>
        /// The environment GUI.
        /// </value>
        public IEnvironmentGui EnvironmentGUI { get; set; }

        /// <summary>
        /// Gets or sets the FDT schema path.
        /// </summary>
        /// <value>
        /// The FDT schema path.
        /// </value>
        /// <remarks>
        /// This path will be used for FDT XML Schemata validations. It is relative to the application
        /// folder in %appdata%. Hosting cofigurations that have app data exchanges relatively to their
        /// install location retain backwards compatibility by inspecting <see cref="OriginalFdtXmlSchemataPath"/> 
        /// that shows the location relative to the assembly location.
        /// </remarks>
        public Uri FDTSchemaPath { get; set; }

        /// <summary>
        /// Gets  FDT schema path originally set via configuration.
        /// </summary>
        public Uri OriginalFdtXmlSchemataPath
        {
            get;
            private set;
        }


        /// <summary>
        /// Gets the <see cref="IRuntimeFactory"/>.
        /// </summary>
        /// <value>
        /// The <see cref="IRuntimeFactory"/>.
        /// </value>
        public IRuntimeFactory RuntimeFactory
        {
            get 
            { 
                // Reading this property creates the runtime frame on first use, so Initialize must
                // already have run to supply the configuration.
                return this.RuntimeFrame.RuntimeFactory; 
            }
        }

        /// <summary>
        /// Gets the <see cref="IRuntimeFactoryFdt1"/>.
        /// </summary>
        /// <value>
        /// The <see cref="IRuntimeFactoryFdt1"/>.
        /// </value>
        public IRuntimeFactoryFdt1 RuntimeFactoryFdt1
        {
            get 
            {
                IRuntimeFrameFdt1 runtimeFrameFdt1 = this.RuntimeFrame as IRuntimeFrameFdt1;
                // Null when the runtime frame does not implement the FDT1 interface; callers must
                // check before use.
                return runtimeFrameFdt1 == null ? null : runtimeFrameFdt1.RuntimeFactoryFdt1; 
            }
        }

        /// <summary>
        /// Gets the <see cref="IRuntimeFactoryFdt2"/>.
        /// </summary>
        /// <value>
        /// The <see cref="IRuntimeFactoryFdt2"/>.
        /// </value>
        public IRuntimeFactoryFdt2 RuntimeFactoryFdt2
        {
            get
            {
                IRuntimeFrameFdt2 runtimeFrameFdt2 = this.RuntimeFrame as IRuntimeFrameFdt2;
                return runtimeFrameFdt2 == null ? null : runtimeFrameFdt2.RuntimeFactoryFdt2;
            }
        }

        /// <summary>
        /// Gets the <see cref="IRuntimeFactoryFdt3"/>.
        /// </summary>
        /// <value>
        /// The <see cref="IRuntimeFactoryFdt3"/>.
        /// </value>
        public IRuntimeFactoryFdt3 RuntimeFactoryFdt3
        {
            get
            {
                IRuntimeFrameFdt3 runtimeFrameFdt3 = this.RuntimeFrame as IRuntimeFrameFdt3;
                return runtimeFrameFdt3 == null ? null : runtimeFrameFdt3.RuntimeFactoryFdt3;
            }
        }

        /// <summary>
        /// Gets the <see cref="IRuntimeFrame"/>.
        /// </summary>
        /// <value>
        /// The <see cref="IRuntimeFrame"/>.
        /// </value>
        public IRuntimeFrame RuntimeFrame
        {
            get 
            { 
                // Lazily created from the configuration captured in Initialize and cached for the
                // service lifetime; a later Initialize call does not rebuild an already created
                // frame. The lazy creation is not synchronised, so concurrent first access could
                // create two frames.
                return _runtimeFrame ?? 
                    (_runtimeFrame = new RuntimeFrameReflectionFactory().CreateRuntimeFrame(_xmlConfiguration)); 
            }
        }

        /// <summary>
        /// Gets the runtime frame FDT1.
        /// </summary>
        public IRuntimeFrameFdt1 RuntimeFrameFdt1
        {
            get { return this.RuntimeFrame as IRuntimeFrameFdt1; }
        }

        /// <summary>
        /// Gets the runtime frame FDT2.
        /// </summary>
        public IRuntimeFrameFdt2 RuntimeFrameFdt2
        {
            get { return this.RuntimeFrame as IRuntimeFrameFdt2; }
        }

        /// <summary>
        /// Gets the runtime frame FDT3.
        /// </summary>
        public IRuntimeFrameFdt3 RuntimeFrameFdt3
        {
            get { return this.RuntimeFrame as IRuntimeFrameFdt3; }
        }

        /// <summary>
        /// Gets the assembly path.
        /// </summary>
        private static string AssemblyPath
        {
            get
            {
                Uri codeBaseUri = new Uri(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(codeBaseUri.LocalPath);
            }
        }

        /// <summary>
        /// Gets a value indicating whether dot net active X support is enabled.
        /// </summary>
        bool IFDTCONTAINERService.DotNetActiveXSupport
        {
            get { return _dotNetActiveXSupport; }
        }

        /// <summary>
        /// Creates the I fdt1 validator.
        /// </summary>
        /// <param name="validateForFdtXmlSchema">if set to <c>true</c> [validate for FDT XML schema].</param>
        /// <returns><see cref="IFdt1Validator"/>.</returns>
        public IFdt1Validator CreateIFdt1Validator(bool validateForFdtXmlSchema)
        {
            // Throws when no FDTXMLSchemas entry was configured, because FDTSchemaPath is then
            // null; the FDT1 factory must also be available.
            string localPath = this.FDTSchemaPath.LocalPath;
            IFdt1Validator fdt1Validator = this.RuntimeFactoryFdt1.CreateFdt1Validator(localPath, validateForFdtXmlSchema);

            return fdt1Validator;
        }

        /// <summary>
        /// Creates a database adapter converter.
        /// </summary>
        /// <returns>A new instance of a <see cref="IDbAdapterConverter"/>.</returns>
        public IDbAdapterConverter CreateDbAdapterConverter()
        {
            // Instantiate a database adapter converter
            DbAdapterConverterReflectionFactory converterFactory = new DbAdapterConverterReflectionFactory();

            // Do not prevent backward compatibility with old assemblies when matching types
            converterFactory.BindingPolicy = new TypeBindingPolicy(false);

            // Create converter instance
            IDbAdapterConverter dbAdapterConverter = converterFactory.CreateDbAdapterConverter(this.RuntimeFrame);

            return dbAdapterConverter;
        }

        /// <summary>
        /// Initialize the service.
        /// </summary>
        /// <param name="xmlConfiguration">Xml configuration.</param>
        /// <param name="dotNetActiveXSupport"><c>True</c> to enable DotNetActiveXClient support for DTM Websites instead of MFC-based ActiveX Controls</param>
        public void Initialize(string xmlConfiguration, bool dotNetActiveXSupport)
        {
            _dotNetActiveXSupport = dotNetActiveXSupport;

            XmlDocument xmlDocument = new XmlDocument();
            // LoadXml throws on malformed configuration before any state other than the ActiveX
            // flag has changed.
            xmlDocument.LoadXml(xmlConfiguration);

            XmlNode fdtXmlSchemataPathNode = xmlDocument.SelectSingleNode("/configuration/appSettings/directorypaths/add[@key=\"FDTXMLSchemas\"]");
            if (fdtXmlSchemataPathNode != null)
            {
                // Assumes the FDTXMLSchemas entry has a value attribute; without one the next line
                // throws.
                XmlAttribute valueAttribute = fdtXmlSchemataPathNode.Attributes["value"];
                string path = valueAttribute.Value;
                string absolutePath = GetAbsolutePath(path);

                // Persistent modification of the configuration's FDT schemata path
                valueAttribute.Value = absolutePath;

                this.FDTSchemaPath = new Uri(absolutePath);
                // The assembly-relative path is computed from the original unmodified value,
                // keeping the old install-relative location available for compatibility.
                var absolutePathUsingAssembly = GetAbsolutePathUsingAssembly(path);
                this.OriginalFdtXmlSchemataPath = new Uri(absolutePathUsingAssembly);
            }
            else
            {
                this.FDTSchemaPath = null;
                this.OriginalFdtXmlSchemataPath = null;
            }

            // The configuration is stored only after the schema path has been rewritten, so the
            // lazy frame creation uses the modified XML.
            _xmlConfiguration = xmlDocument.OuterXml;
        }

        /// <summary>
        /// Gets the usingAssembly absolute path.
        /// </summary>
        /// <param name="path">The path when built using assembly folder.</param>
        /// <returns>Absolute path.</returns>
        private static string GetAbsolutePathUsingAssembly(string path)
        {
            // determine is absolute or relative path
            // remove leading ".\\", ".\" for relative path
            if (path.StartsWith(".\\") || path.StartsWith("./"))
            {
                path = path.Substring(2);
            }
            // remove leading "\\", "\" for relative path
            else if (path.StartsWith("\\") || path.StartsWith("/"))
            {
                path = path.Substring(1);
            }
            // A relative path such as "Schemas" or ".\Schemas" lies below the assembly folder, e.g.
            // C:\App\Schemas; for a rooted path like D:\S, Path.Combine returns D:\S unchanged.
            return Path.Combine(AssemblyPath, path);
        }

        /// <summary>
        /// Gets the absolute path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>Absolute path.</returns>
        private string GetAbsolutePath(string path)
        {
            // determine is absolute or relative path
            // remove leading ".\\", ".\" for relative path
            if (path.StartsWith(".\\") || path.StartsWith("./"))
            {
                // Only one leading prefix is stripped, so "..\x" or a doubled separator is passed
                // on as is.
                path = path.Substring(2);
            }
            // remove leading "\\", "\" for relative path
            else if (path.StartsWith("\\") || path.StartsWith("/"))
            {
                path = path.Substring(1);
            }

            // Write into appdata ...
            return PathHelper.Instance.GetAppDataPath(path);
        }
    }
}
