/*
 * Runs the private static schemata update of BaseAppServiceRegister through reflection, against an
 * IFDTCONTAINERService double that answers only the runtime frame and the two schema path getters.
 * Each test works in its own temporary folder. The first test runs the update twice, changing the
 * source file between the runs, and expects the copy from the first run to remain. The second test
 * expects the update to write into a version stamp that was left empty. The finally blocks dispose
 * the frame and delete the folder even when an assertion fails.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;
using SensorStudio2.Scanning.Tests;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// The start's update of the FDT schemata (078's register) on the runtime the shipped configuration makes.
    /// </summary>
    public class FdtSchemataUpdateTests
    {
        [Fact]
        public void TheStartBringsTheSchemataBesideTheProgramIntoTheApplicationDataOncePerVersion()
        {
            // The GUID in "N" format is 32 hex digits without hyphens, so every run gets a folder
            // of its own.
            string root = Path.Combine(Path.GetTempPath(), "FdtSchemata-" + Guid.NewGuid().ToString("N"));
            var configuration = new XmlDocument();
            configuration.LoadXml(TokenBundle.ResourceManager.GetXML(ResourceBundle.Namespace, ResourceBundle.RuntimeFrameConfiguration));
            var entry = (XmlElement)configuration.SelectSingleNode("//add[@key='FDTXMLSchemas']");
            // The entry's value is read before it is overwritten, so the source folder beside the
            // program keeps the relative name from the shipped configuration.
            string program = Path.Combine(root, "Program"), beside = Path.Combine(program, entry.GetAttribute("value"));
            // As FDTContainerService.Initialize maps the entry into the application data.
            string schemata = Path.Combine(root, "AppData", entry.GetAttribute("value"));
            // Rewriting the entry to an absolute path under the temporary root keeps the frame
            // built from this configuration away from the real application data folder.
            entry.SetAttribute("value", schemata);
            Directory.CreateDirectory(beside);
            File.WriteAllText(Path.Combine(beside, "FDTDataTypesSchema.xml"), "1");
            IRuntimeFrame frame = new RuntimeFrameReflectionFactory().CreateRuntimeFrame(configuration.OuterXml);
            // Property reads reach the double as get_ method names, and any other member answers
            // null. The (object) cast gives the nested conditional one common type, so the frame
            // and the URIs can come from one lambda.
            var service = new InterfaceDouble<IFDTCONTAINERService>((name, args) => name == "get_RuntimeFrame" ? frame
                : name == "get_FDTSchemaPath" ? new Uri(schemata) : name == "get_OriginalFdtXmlSchemataPath" ? (object)new Uri(beside) : null).Instance;
            MethodInfo update = typeof(BaseAppServiceRegister).GetMethod("EnsureThatFdtSchemataAreUpToDate", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                update.Invoke(null, new object[] { service });
                // The source changes while the frame stays the same, so the assertion below shows
                // that the second run copied nothing.
                File.WriteAllText(Path.Combine(beside, "FDTDataTypesSchema.xml"), "2");
                update.Invoke(null, new object[] { service });

                Assert.Equal("1", File.ReadAllText(Path.Combine(schemata, "FDTDataTypesSchema.xml")));
            }
            finally
            {
                frame.DisposeRequest(true);
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void AVersionStampLeftEmptyIsRewrittenByTheStart()
        {
            // The stamp sits in the root, which is the folder holding the schemata folder that
            // both path getters point at.
            string root = Path.Combine(Path.GetTempPath(), "FdtSchemata-" + Guid.NewGuid().ToString("N")), stamp = Path.Combine(root, "FrameVersion.dat");
            Directory.CreateDirectory(root);
            File.WriteAllText(stamp, string.Empty);
            IRuntimeFrame frame = new RuntimeFrameReflectionFactory().CreateRuntimeFrame(string.Empty);
            var service = new InterfaceDouble<IFDTCONTAINERService>((name, args) => name == "get_RuntimeFrame" ? frame
                : name == "get_FDTSchemaPath" || name == "get_OriginalFdtXmlSchemataPath" ? (object)new Uri(Path.Combine(root, "FDTXMLSchemas")) : null).Instance;
            try
            {
                typeof(BaseAppServiceRegister).GetMethod("EnsureThatFdtSchemataAreUpToDate", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { service });

                Assert.NotEmpty(File.ReadAllText(stamp));
            }
            finally
            {
                frame.DisposeRequest(true);
                Directory.Delete(root, true);
            }
        }
    }
}
