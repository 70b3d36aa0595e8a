namespace MelmeNix.Application.HTMLExport
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Text;
    using MSXML2;
    using MelmeNix.Application.Services.Exceptions;

    #endregion

    /// <summary>
    /// This class preforms the XML to HTML transformation using MSXML Procedures.
    /// </summary>
    public class Xml2HtmlTransformer
    {
        /// <summary>
        /// The document containing the loaded HTML transition style sheet.
        /// </summary>
        private DOMDocument30 _styleSheetDOM;

        /// <summary>
        /// Initiates the transform operation.
        /// </summary>
        /// <param name="xmlToTransform">The XML document to translate.</param>
        /// <param name="isOnlyParamters">True if Html Generation is for Parameters only</param>
        /// <returns>A string representing the HTML before display or save.</returns>
        public string Transform(string xmlToTransform, bool isOnlyParamters)
        {
            string output = xmlToTransform;

            // With no style sheet set, the input XML is returned unchanged.
            if (this._styleSheetDOM != null)
            {
                DOMDocument30 xmlDOM = new DOMDocument30Class();
                xmlDOM.validateOnParse = false;
                xmlDOM.resolveExternals = false;
                xmlDOM.async = false;

                if (xmlDOM.loadXML(xmlToTransform))
                {
                    // A document that embeds its own style sheet is transformed with that, and the
                    // default style sheet is not used.
                    IXMLDOMNode transformNode = xmlDOM.selectSingleNode("//DTMStyleForCompleteDocument/*");

                    if (transformNode != null)
                    {
                        output = xmlDOM.transformNode(transformNode); 
                    }
                    else
                    {
                        string parentPath = @"//Info[@name='Description']";
                        
                        IXMLDOMNode node = xmlDOM.selectSingleNode(parentPath);
                        // Newlines in the description would be lost by the transform, so they are
                        // swapped for a unique GUID text and the GUID is turned into <BR>
                        // afterwards.
                        Guid key = Guid.NewGuid();
                        string value = key.ToString();
                        if (node != null)
                        {
                            IXMLDOMNode attr = node.attributes.getNamedItem("value");
                            attr.text = attr.text.Replace("\n", value);
                        }

                        ////FDTEntire.xsl is missing xsl:output method="xml", use default stylesheet.
                        output = xmlDOM.transformNode(this._styleSheetDOM);

                        output = output.Replace(value, "<BR>");
                    }

                    // remove the width style from the div, so that the body takes the full width of the view window.
                    output = output.Replace("width:99.99%;", string.Empty);

                    var contentList = new List<string>();

                    // if output parameters is getting generated
                    if (isOnlyParamters && output.IndexOf("<div name=\"XHTML File Name\">") < 0)
                    {
                        // A parameters-only export with no referenced documentation file yields an
                        // empty string.
                        return string.Empty;
                    }

                    // Each marker div names a documentation file; the marker is replaced by a
                    // content div holding that file's tidied text, and the loop goes on until no
                    // marker is left.
                    while (output.IndexOf("<div name=\"XHTML File Name\">") >= 0)
                    {
                        int position = output.IndexOf("<div name=\"XHTML File Name\">");
                        contentList.Add(output.Substring(0, position));

                        position += "<div name=\"XHTML File Name\">".Length;
                        output = output.Substring(position, output.Length - position);
                        contentList.Add("<div title=\"XHTML File Content\">");

                        int fileNameEndPos = output.IndexOf("</div>");
                        string fileName = output.Substring(0, fileNameEndPos);

                        // The file name is the marker's inner text as written, read relative to
                        // the working directory when not absolute.
                        string filecontent = System.Environment.NewLine + System.IO.File.ReadAllText(fileName)
                            + System.Environment.NewLine;

                        filecontent = TidyContent(filecontent);
                        contentList.Add(filecontent);

                        output = output.Substring(fileNameEndPos + "</div>".Length);
                        contentList.Add("</div>");
                    }

                    contentList.Add(output);
                    output = string.Concat(contentList.ToArray());
                }
                else
                {
                    output = GetHTMLErrorPage(xmlDOM.parseError.reason);
                }
            }

            return output;
        }

        /// <summary>
        /// Set a reference to the stylesheet document
        /// </summary>
        /// <param name="styleSheet">A string concatenation of the style sheet document</param>
        /// <exception cref="SchemaValidationException">
        /// This exception is thrown if an error occurs while loading the style sheet.
        /// </exception>
        public void SetStyleSheet(string styleSheet)
        {
            this._styleSheetDOM = new DOMDocument30Class()
            {
                validateOnParse = false,
                resolveExternals = false,
                async = false
            };

            try
            {
                if (!this._styleSheetDOM.loadXML(styleSheet))
                {
                    throw new SchemaValidationException(this._styleSheetDOM.parseError.reason);
                }
            }
            catch (System.Exception ex)
            {
                // Any load failure, including the parse error thrown just above, ends up as one
                // SchemaValidationException carrying only the message.
                throw new SchemaValidationException(ex.Message);
            }
        }

        /// <summary>
        ///  Format the error in HTML pages if their is any error.       
        /// </summary>
        /// <param name="errorDesc">Description of the parsing error</param>
        /// <returns>HMTL string representation of the error.</returns>
        private static string GetHTMLErrorPage(string errorDesc)
        {
            string errorPage = new StringBuilder("<HTML><BODY><H1>Error :</H1><BR/><BR/><H4>")
                                .Append(errorDesc)
                                .Append("</H4></BODY></HTML>").ToString();

            return errorPage;
        }
        
        /// <summary>
        /// Strips the XML declaration, doctype, html and head wrappers and the body tags so a full
        /// page can be embedded inside a div, then removes leading spaces and blank lines.
        /// </summary>
        private static string TidyContent(string content)
        {
            content = RemoveTextRegion(content, "<?xml", ">");
            content = RemoveTextRegion(content, "<!DOCTYPE", ">");
            
            if (content.Contains("<html"))
            {
                content = RemoveTextRegion(content, "<html", ">");
                content = content.Replace("</html>", string.Empty);
            }

            if (content.Contains("<head>"))
            {
                content = RemoveTextRegion(content, "<head>", "</head>");
            }
                     
            content = content.Replace("<body>", string.Empty);
            content = content.Replace("</body>", string.Empty);

            content = content.Replace(" xmlns=\"http://www.w3.org/1999/xhtml\"", string.Empty);
            content = content.Replace(" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"", string.Empty);
            content = content.Replace(" xmlns:dtmd=\"x-schema:DTMDocumentationSchema.xml\"", string.Empty);

            // Repeated until none remain, since one pass leaves runs of several spaces or blank
            // lines behind.
            while (content.Contains("\r\n "))
            {
                content = content.Replace("\r\n ", "\r\n");
            }

            while (content.Contains("\r\n\r\n"))
            {
                content =  content.Replace("\r\n\r\n", "\r\n");
            } 
            
            return content;
        }

        /// <summary>
        /// Removes only the first region, from the start text through the first end text after it;
        /// the end text is assumed to be present.
        /// </summary>
        private static string RemoveTextRegion(string content, string cleanUpRegionStartText, string cleanUpRegionEndText)
        {
            if (content.Contains(cleanUpRegionStartText))
            {
                content = content.Substring(0, content.IndexOf(cleanUpRegionStartText)) +
                          content.Substring(content.IndexOf(cleanUpRegionEndText, content.IndexOf(cleanUpRegionStartText)) + cleanUpRegionEndText.Length);
            }  
            
            return content;
        }
    }
}
