/*
 * Tests the XML node wrapper, the attribute read/write helpers and the command-line parser, using
 * files in a temporary folder that belongs to one test-class instance. The constructor creates the
 * folder and Dispose deletes it with its contents. xUnit builds a new instance for each fact, so
 * every test starts with an empty folder. The tests cover a load, edit, save and reload round
 * trip, failed loads, searches that continue after a given node, removing a child, helpers that
 * write and read typed attributes, and parsing of named arguments.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using Callalor.DDP.BaseUtils.CommandLineHelper;
using Callalor.DDP.XmlDoc;
using Callalor.DDP.XmlHelper;
using Xunit;

namespace DDP.Foundation.Tests
{
    public class XmlTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each instance gets its own folder
        /// name.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "DDPFoundationTests" + Guid.NewGuid().ToString("N"));

        public XmlTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // The true argument deletes the files the test wrote; without it, Delete throws
            // because the folder is not empty.
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void XmlFileLoadsWithCompanyNamesAndSavesBack()
        {
            string source = Path.Combine(_folder, "source.xml");
            string saved = Path.Combine(_folder, "saved.xml");
            File.WriteAllText(source, "<Config maker=\"typeX\">\n  <Product name=\"typeY Desktop\" />\n</Config>");

            Xml xml = new Xml();
            xml.LoadXmlFile(source);
            // The expected values are not the text written to the file, so the test relies on
            // loading replacing that attribute text. The reload below checks that the saved file
            // loads to the same value.
            Assert.Equal("Callalor", xml.GetAttrValue("maker"));
            Xml product = xml.FindChild("Product");
            Assert.Equal("ObvoTix Desktop", product.GetAttrValue("name"));

            product.UpdateAttribute("name", "Changed");
            // The result goes to a separate file so the source stays as written. The reload checks
            // both the mapped attribute and the edited name.
            Assert.True(xml.SaveXml(saved));

            Xml reloaded = new Xml();
            reloaded.LoadXmlFile(saved);
            Assert.Equal("Callalor", reloaded.GetAttrValue("maker"));
            Assert.Equal("Changed", reloaded.FindChild("Product").GetAttrValue("name"));
        }

        [Fact]
        public void XmlFileLoadReportsMissingOrMalformedFile()
        {
            string broken = Path.Combine(_folder, "broken.xml");
            File.WriteAllText(broken, "<Config><Product></Config>");

            Xml xml = new Xml();
            // Both failures come back as false, not as exceptions: the file does not exist, or
            // Product is never closed.
            Assert.False(xml.LoadXmlFile(Path.Combine(_folder, "missing.xml")));
            Assert.False(xml.LoadXmlFile(broken));
        }

        [Fact]
        public void SearchesFindEachLaterMatchOnce()
        {
            Xml root = new Xml();
            root.LoadXml("<Root><Item id=\"1\"/><Item id=\"2\"/><Group><Entry id=\"3\"/></Group><Group><Entry id=\"4\"/></Group></Root>");

            // The start node may be a new wrapper around a child.
            Xml first = root.FirstChild();
            // The search starts after the given node in document order and does not return the
            // node itself: starting at Item id 1, it finds Item id 2.
            Assert.Equal("2", root.SearchForTag(first, "Item").GetAttrValue("id"));
            Assert.Equal("2", root.SearchForAttribute(first, "Item", "id", "*").GetAttrValue("id"));

            // From the root, the search goes down into nested elements: the first Entry is id 3
            // inside the first Group, the next from it is id 4 in the second Group, and from 4
            // nothing is left, so the result is null.
            Xml entry = root.SearchForTag(root, "Entry");
            Assert.Equal("3", entry.GetAttrValue("id"));
            Xml last = root.SearchForTag(entry, "Entry");
            Assert.Equal("4", last.GetAttrValue("id"));
            Assert.Null(root.SearchForTag(last, "Entry"));
            // The value "*" matches any id value, so this again finds Entry 3 first, and searching
            // on from it gives 4.
            entry = root.SearchForAttribute(root, "Entry", "id", "*");
            Assert.Equal("4", root.SearchForAttribute(entry, "Entry", "id", "*").GetAttrValue("id"));
        }

        [Fact]
        public void RemovingAChildDropsItFromItsParentsChildren()
        {
            Xml root = new Xml();
            root.LoadXml("<Root><A/><B/><C/></Root>");
            Assert.Equal(3, root.NumChildren);

            // Index 1 is B, so after removal the children are A and C, and index 1 now holds C.
            root.GetChild(1).RemoveFromTree();

            Assert.Equal(2, root.NumChildren);
            Assert.Equal("C", root.GetChild(1).Tag);

            // The same holds for a child reached through FirstChild and NextSibling.
            root.FirstChild().NextSibling().RemoveFromTree();
            // FirstChild is A and its NextSibling is C, so removing C leaves A alone.
            Assert.Equal(1, root.NumChildren);
        }

        [Fact]
        public void XmlHelperWritesAttributesItReadsBack()
        {
            XmlDocumentElementHelper helper = XmlDocumentElementHelperSingleton.Instance;
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("Window");
                helper.WriteAttribute("Title", writer, "Main");
                helper.WriteAttribute("Tooltip", writer, "Same", "Same");
                helper.WriteBooleanAttribute("Visible", writer, true);
                helper.WritePointAttribute("Location", writer, new Point(10, 20));
                helper.WriteSizeAttribute("Size", writer, new Size(300, 200));
                // Alpha 255 with red 12, green 34 and blue 56 must come back through the colour
                // attribute without change.
                helper.WriteColorAttribute("BackColor", writer, Color.FromArgb(255, 12, 34, 56));
                writer.WriteEndElement();
            }

            XmlDocument document = new XmlDocument();
            document.LoadXml(text.ToString());
            XmlElement element = document.DocumentElement;

            Assert.Equal("Main", helper.ReadStringAttribute("Title", element, null));
            // A value equal to its default is not written, so it reads as the default.
            Assert.Equal("Default", helper.ReadStringAttribute("Tooltip", element, "Default"));
            Assert.True(helper.ReadBooleanAttribute("Visible", element, false));
            Assert.Equal(new Point(10, 20), helper.ReadPointAttribute("Location", element, Point.Empty));
            Assert.Equal(new Size(300, 200), helper.ReadSizeAttribute("Size", element, Size.Empty));
            // The colours are compared as ARGB integers because Color equality also compares
            // whether a colour is named, and a colour read back from text may differ there while
            // having the same ARGB value.
            Assert.Equal(Color.FromArgb(255, 12, 34, 56).ToArgb(), helper.ReadColorAttribute("BackColor", element, Color.Empty).ToArgb());

            XmlReaderHelper readerHelper = new XmlReaderHelper();
            using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                // MoveToContent skips the XML declaration that the writer emitted and stops on the
                // Window element, whose attributes the helper reads.
                reader.MoveToContent();
                Assert.Equal(new Size(300, 200), readerHelper.ReadSizeAttribute("Size", reader, Size.Empty));
                // An absent attribute returns the given default, 7.
                Assert.Equal(7, readerHelper.ReadIntegerAttribute("Missing", reader, 7));
            }
        }

        [Fact]
        public void CommandLineHelperFindsNamedArgumentsAndValues()
        {
            // The names use the prefixes -, / and --. A value follows either after = or as the
            // next token, and that token may be wrapped in single quotes.
            CommandLineHelper helper = new CommandLineHelper(new[] { "-Performance=run1", "/DeleteResourcesCacheFile", "--configxml", "'C:\\config\\DDP.Config.xml'", "plain" });

            // True makes the match ignore case, so "performance" finds -Performance and returns
            // run1. With false, the case differs and the result is null.
            Assert.Equal("run1", helper.GetCommandArg("performance", true));
            Assert.Null(helper.GetCommandArg("performance", false));
            Assert.True(helper.ContainsCommandArg("deleteresourcescachefile", true));
            // A flag present without a value gives an empty string, not null, so it is distinct
            // from an absent argument.
            Assert.Equal(string.Empty, helper.GetCommandArg("DeleteResourcesCacheFile", false));
            // The value comes from the following token, with its single quotes removed.
            Assert.Equal("C:\\config\\DDP.Config.xml", helper.GetCommandArg("configxml", true));
            // A token without a prefix is not taken as an argument name.
            Assert.False(helper.ContainsCommandArg("plain", true));
        }
    }
}
