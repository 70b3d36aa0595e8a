using MelmeNix.Runtime.BackwardCompatible;

namespace MelmeNix.Application.Services
{
    using System;
    using System.Xml;
    using MelmeNix.Runtime;
    using MelmeNix.Runtime.Callbacks;

    /// <summary>
    /// Entry point to the runtime; it is set up through Initialize, and there are factory and frame
    /// objects for each FDT version.
    /// </summary>
    public interface IFDTCONTAINERService
    {
        /// <summary>
        /// Gets RuntimeFactory
        /// </summary>
        IRuntimeFactory RuntimeFactory { get; }

        /// <summary>
        /// Gets RuntimeFactoryFdt1
        /// </summary>
        IRuntimeFactoryFdt1 RuntimeFactoryFdt1 { get; }

        /// <summary>
        /// Gets RuntimeFactoryFdt2
        /// </summary>
        IRuntimeFactoryFdt2 RuntimeFactoryFdt2 { get; }

        /// <summary>
        /// Gets RuntimeFactoryFdt3
        /// </summary>
        IRuntimeFactoryFdt3 RuntimeFactoryFdt3 { get; }

        /// <summary>
        /// Gets RuntimeFrame
        /// </summary>
        IRuntimeFrame RuntimeFrame { get; }

        /// <summary>
        /// Gets RuntimeFrameFdt1
        /// </summary>
        IRuntimeFrameFdt1 RuntimeFrameFdt1 { get; }

        /// <summary>
        /// Gets RuntimeFrameFdt2
        /// </summary>
        IRuntimeFrameFdt2 RuntimeFrameFdt2 { get; }

        /// <summary>
        /// Gets RuntimeFrameFdt3
        /// </summary>
        IRuntimeFrameFdt3 RuntimeFrameFdt3 { get; }

        /// <summary>
        /// Gets or sets FDTSchemaPath
        /// </summary>
        Uri FDTSchemaPath { get; set; }

        /// <summary>
        /// Get Uri for original FDT Xml Schem.
        /// </summary>
        Uri OriginalFdtXmlSchemataPath { get; }

        /// <summary>
        /// Gets or sets the reference to the client implementation of the interface offering
        /// a GUI.
        /// </summary>
        IEnvironmentGui EnvironmentGUI { get; set; }

        /// <summary>
        /// Gets a Boolean value indicating whether the runtime supports ActiveX DTMs.
        /// </summary>
        bool DotNetActiveXSupport { get; }

        /// <summary>
        /// Initializes FDT_Container.
        /// </summary>
        /// <param name="xmlConfiguration">A string containing an XML document, being the initialization configuration 
        /// of FDT Container.
        /// </param>
        /// <param name="dotNetActiveXSupport">Deprecated</param>
        void Initialize(string xmlConfiguration, bool dotNetActiveXSupport);

        /// <summary>
        /// Create an implementation of the interface IFdt1Validator.
        /// </summary>
        /// <param name="validateForFdtXmlSchema">
        /// </param>
        /// <returns>
        /// </returns>
        IFdt1Validator CreateIFdt1Validator(bool validateForFdtXmlSchema);

        /// <summary>
        /// Create an implementation of IDbAdapterConverter.
        /// </summary>
        /// <returns>
        /// Return an implementation of IDbAdapterConverter.
        /// </returns>
        IDbAdapterConverter CreateDbAdapterConverter();
    }
}
