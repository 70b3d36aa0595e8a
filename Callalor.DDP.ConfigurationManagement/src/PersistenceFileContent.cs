/*
 * Keeps the persisted sections in memory, keyed by section ID, and moves them to and from an XML
 * file. ReadPMFile fills the dictionary by streaming the file, building a typed parameter from
 * each Parameter element and keeping unknown elements as a section's custom XML. If the first node
 * fails to parse, it shows an error, logs the raw file and restores a .bak copy kept beside it.
 * Callers then read and change values through GetSection, SaveParameterInfo, GetParameterInfo and
 * the Delete methods, which work on PersistenceSection objects. WritePMFile takes a named mutex,
 * backs up the file and rewrites it whole from the dictionary, putting the backup back if the
 * write fails.
 */
namespace Callalor.DDP.ConfigurationManagement
{
    using Callalor.DDP.ConfigurationManagement.Exceptions;
    using Callalor.DDP.Logging.EventSchema;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// This class contains an in memory representation of the persistence file.
    /// It also contains methods to read and write the persistence file.
    /// </summary>
    public class PersistenceFileContent
    {
        #region Private Fields

        /// <summary>
        /// Must stay equal to Constants.parametersElementTagName, which
        /// PersistenceSection.WriteParameters writes; if the two differ, files this class writes
        /// are no longer recognised when read back. It is a const so that it can serve as a switch
        /// case label in ReadPMFile.
        /// </summary>
        private const string _parametersElementTagName = "Parameters_F9E706C3-4215-43e5-9A63-A22A8F3E8F70";
        /// <summary>
        /// Must stay equal to Constants.parameterElementTagName, which WriteParameters uses for
        /// each parameter; otherwise ReadPMFile treats saved parameters as unknown custom XML.
        /// </summary>
        private const string _parameterElementTagName = "Parameter_8266329C-505B-449a-A27E-D18E67B1CA50";
        /// <summary>
        /// Keys are compared with the default ordinal, case-sensitive comparer. ReadPMFile and
        /// GetSection insert with Add, so a repeated section ID in a file throws ArgumentException.
        /// </summary>
        private readonly Dictionary<string, PersistenceSection> _sections;
        /// <summary>
        /// Written as the version attribute of the root element. On read, a version below 2.0
        /// converts string entities and a version of 2.0 or less swaps commas in doubles, so a file
        /// written with 3.0 gets neither conversion.
        /// </summary>
        private const string _sectionsVersion = "3.0";
        /// <summary>
        /// Milliseconds WritePMFile waits for the named mutex before giving up on the write.
        /// </summary>
        private const int _waitForWrite = 500;
        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets the section GUIDs.
        /// </summary>
        /// <value>The section GUIDs.</value>
        internal List<string> SectionsGUIDs
        {
            get
            {
                // A new list is built on every call, so callers can change it without touching the
                // dictionary, and it does not follow later changes.
                List<string> sectionIds = new List<string>();
                foreach (string id in this._sections.Keys)
                {
                    sectionIds.Add(id);
                }

                return sectionIds;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="PersistenceFileContent" /> class.
        /// </summary>
        public PersistenceFileContent()
        {
            // Starts empty; only ReadPMFile and GetSection with create set to true add entries.
            this._sections = new Dictionary<string, PersistenceSection>();
        }

        /// <summary>
        /// Gets the section.
        /// </summary>
        /// <remarks>If create is TRUE and a section cannot be found with the GUID, a new section will be created and added to the file.</remarks>
        /// <param name="guid">The unique id of the section.</param>
        /// <param name="create">true if a section can be created if one cannot be found with the GUID.</param>
        /// <returns>The PersistenceSection holding the data for that section and includes the valid GUID associated with that section.</returns>
        public PersistenceSection GetSection(string guid, bool create)
        {
            PersistenceSection section;
            // A null guid makes the dictionary lookup throw ArgumentNullException.
            if (!this._sections.TryGetValue(guid, out section))
            {
                // With create false and no match, section stays null, and GetParameterInfo and
                // DeleteParameter rely on that null to mean the section is absent.
                if (create)
                {
                    section = new PersistenceSection();
                    section.ID = guid;
                    this._sections.Add(guid, section);
                }
            }

            return section;
        }

        /// <summary>
        /// Saves the parameter information.
        /// </summary>
        /// <param name="sectionID">The ID of the section.</param>
        /// <param name="parameterID">The ID of the parameter in this section.</param>
        /// <param name="parameterValue">The value of the parameter.</param>
        /// <param name="dataType">The data type of the parameter.</param>
        /// <exception cref="ConfigurationManagementException"> Throws a ConfigurationManagementException
        /// if the configuration persistence file has not been loaded.</exception>
        public void SaveParameterInfo(string sectionID, string parameterID, object parameterValue, Constants.ParameterDataType dataType)
        {
            // create is true here, so saving to an unknown section ID adds an empty section first.
            PersistenceSection section = this.GetSection(sectionID, true);
            if (section != null)
            {
                // This only changes a parameter that already exists, setting its version to 2.0. A
                // new parameter gets the same version when SetParameterValue creates it.
                section.SetParameterVersion(parameterID);
                // May replace the stored parameter with one of the new data type. It throws
                // ParameterTypeException when the value's runtime type does not match dataType,
                // for example an int value saved with typeLong.
                section.SetParameterValue(parameterID, parameterValue, dataType);
            }
            else
            {
                throw new ConfigurationManagementException();
            }
        }


        /// <summary>
        /// Gets the parameter information.
        /// </summary>
        /// <param name="sectionID">The ID of the section.</param>
        /// <param name="parameterID">The ID of the parameter in this section.</param>
        /// <param name="dataType">The data type of the parameter.</param>
        /// <returns>Returns the parameter based on the section, parameter, and data type.</returns>
        public object GetParameterInfo(string sectionID, string parameterID, Constants.ParameterDataType dataType)
        {
            object parameterValue = null;
            // Reading never creates a section, so asking for an unknown section returns null and
            // leaves the file content unchanged.
            PersistenceSection section = this.GetSection(sectionID, false);
            if (section != null)
            {
                // Returns null for an unknown parameter and throws ParameterTypeException when the
                // stored type differs from dataType.
                parameterValue = section.GetParameterValue(parameterID, dataType);
            }

            return parameterValue;
        }

        /// <summary>
        /// Deletes the section.
        /// </summary>
        /// <param name="sectionID">The ID of the section.</param>
        public void DeleteSection(string sectionID)
        {
            // Removing an ID that is not present does nothing.
            this._sections.Remove(sectionID);
        }

        /// <summary>
        /// Deletes the parameter.
        /// </summary>
        /// <param name="sectionID">The ID of the section.</param>
        /// <param name="parameterID">The ID of the parameter in this section.</param>
        public void DeleteParameter(string sectionID, string parameterID)
        {
            // No section is created just to delete from it; an unknown section is ignored.
            PersistenceSection section = this.GetSection(sectionID, false);
            if (section != null)
            {
                section.DeleteParameter(parameterID);
            }
        }

        /// <summary>
        /// Writes the PMF file.
        /// </summary>
        /// <param name="fileLocation">The configuration file location.</param>
        /// <exception cref="System.IO.IOException">
        /// Thrown when there is an error occurs while opening the file.</exception>
        /// <exception cref="System.Xml.XmlException">
        /// You may catch this selectively and use the Position property in your own error handling code.</exception>
        /// <exception cref="System.UnauthorizedAccessException">
        /// The file cannot be accessed.
        /// </exception>
        public void WritePMFile(string fileLocation)
        {
            // use MUTEX to make sure that we write to one file at a time
            if (System.IO.File.Exists(fileLocation))
            {
                // Only a file that already exists is rewritten; for a missing path the method
                // returns without writing or reporting anything.
                Mutex configFileMutex = null;
                // The mutex is named after the file name alone, without its folder, so every
                // process writing a file of this name takes the same lock.
                // PersistenceFileManager.CreateConfigurationFile uses the same name.
                string configFileName = System.IO.Path.GetFileName(fileLocation);
                bool mutexWaitSucceeded = false;
                try
                {
                    configFileMutex = new Mutex(false, configFileName);
                    // Waits at most 500 ms. The second argument is exitContext, not a timeout.
                    mutexWaitSucceeded = configFileMutex.WaitOne(_waitForWrite, false);
                    if (mutexWaitSucceeded)
                    {
                        this.CheckAndWritePMFile(fileLocation);
                    }
                    else
                    {
                        // On timeout the data is not written and no exception reaches the caller;
                        // the only trace of it is this message.
                        string message = string.Format("The configuration file {0} cannot be written since it in use by another process.", fileLocation);
                        TraceMessageEvent.Raise(message);
                    }
                }
                finally
                {
                    // The release happens only if the wait succeeded, because ReleaseMutex on a
                    // mutex this thread does not own throws.
                    if (configFileMutex != null && mutexWaitSucceeded)
                    {
                      configFileMutex.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the PMF file.
        /// </summary>
        /// <param name="fileLocation">The configuration file location.</param>
        /// <exception cref="System.ApplicationException">Thrown when an error occurs read the configuration file.</exception>
        public void ReadPMFile(string fileLocation)
        {
            // Stays null until the first Section element with an id, so Parameter elements or
            // unknown elements that appear before it are dropped.
            PersistenceSection currentSection = null;
            PersistenceParameter currentParameter;
            // Stays 0 when the root has no version attribute, so such a file gets both the legacy
            // string and double conversions.
            double version = 0;
            XmlTextReader reader = new XmlTextReader(fileLocation);
            // With no resolver, the reader does not fetch external resources such as DTDs named in
            // the file.
            reader.XmlResolver = null;
            try
            {
                try
                {
                    // Only this first read is guarded by the backup recovery; parse errors further
                    // into the file are handled in the loop below.
                    reader.Read();
                }
                catch (XmlException ex)
                {
                    // The reader is closed and nulled so that the finally block does not close it
                    // again when the method returns early.
                    reader.Close();
                    reader = null;                    
                    // try to restore the backup file
                    // and read it again
                    ResourceManager resManager = new ResourceManager("Callalor.DDP.ConfigurationManagement.ConfigurationManagementResources", Assembly.GetExecutingAssembly());           
                    // A modal error box is shown, and reading waits until the user dismisses it.
                    MessageBox.Show(resManager.GetString("PersistenceFileErrorMsg"), null, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    List<Exception> exceptionList = new List<Exception>();
                    exceptionList.Add(ex);
                    string exceptionString = BaseUtils.Utils.ExceptionFormatHelper.GetExceptionDescription(exceptionList, string.Empty);
                    StringBuilder pMFileData = new StringBuilder("Exception: ");
                    pMFileData.AppendLine();
                    pMFileData.AppendLine(exceptionString);
                    pMFileData.AppendLine("PMF File Data :");
                    pMFileData.AppendLine();
                    try
                    {
                        // The raw text of the broken file is added to the log entry; if the file
                        // cannot be opened, a short note is added instead.
                        using (TextReader textReader = new StreamReader(fileLocation))
                        {
                            pMFileData.Append(textReader.ReadToEnd());
                        }
                    }
                    catch
                    {
                        pMFileData.AppendLine("Error: The PMF file cannot be opened!");
                    }
                                        
                    // log the debug message                    
                    ErrorMessageEvent.Raise(pMFileData.ToString(), 0, string.Empty);
                                                   

                    // recover from the backup file
                    try
                    {
                        // The backup sits in the same folder with its extension changed to "bak",
                        // for example "user.pmf" becomes "user.bak", which matches what
                        // CheckAndWritePMFile writes.
                        string backupFilePath = System.IO.Path.ChangeExtension(fileLocation, "bak");
                        if (System.IO.File.Exists(backupFilePath))
                        {
                            // The broken file is overwritten by the backup before it is read
                            // again, so its contents survive only in the logged message.
                            System.IO.File.Copy(backupFilePath, fileLocation, true);
                            reader = new XmlTextReader(fileLocation);
                            reader.XmlResolver = null;
                            reader.Read();
                        }
                        else
                        {
                            // Without a backup the method returns with no sections loaded, and
                            // PersistenceFileManager still keeps this empty content as loaded
                            // data.
                            return;
                        }
                    }
                    catch
                    {
                        // Any failure while restoring, including a backup that is broken too, ends
                        // the read quietly with whatever was loaded, which is nothing at this
                        // point.
                        if (reader != null)
                        {
                            reader.Close();

                        }

                        return;
                    }
                }

                bool bRead = reader.Read();
                while (bRead)
                {
                    try
                    {

                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            reader.MoveToContent();
                            string nodeName = reader.LocalName;
                            switch (nodeName)
                            {
                                // The wrapper element itself carries nothing; its Parameter
                                // children are handled as the loop reaches them.
                                case _parametersElementTagName:
                                    break;

                                case "Sections":
                                case "sections":
                                    reader.MoveToAttribute("version");
                                    if (reader.ReadAttributeValue())
                                    {
                                        // The version is parsed with en-US rules, so "3.0" gives
                                        // 3.0. A value that is not a number throws
                                        // FormatException, which is not an XmlException and so
                                        // passes out of this method unwrapped.
                                        version = double.Parse(reader.Value, new System.Globalization.CultureInfo("en-US", false));
                                    }

                                    break;

                                case "Section":
                                case "section":
                                    reader.MoveToAttribute("id");
                                    if (reader.ReadAttributeValue())
                                    {
                                        // A Section without an id is skipped, and currentSection
                                        // keeps pointing at the section before it, which then
                                        // receives the following parameters.
                                        currentSection = new PersistenceSection();
                                        currentSection.ID = reader.Value;
                                        // A repeated section ID throws ArgumentException here,
                                        // which is not caught by the XmlException handlers.
                                        this._sections.Add(currentSection.ID, currentSection);
                                    }

                                    break;

                                case _parameterElementTagName:
                                    reader.MoveToAttribute("id");
                                    if (reader.ReadAttributeValue())
                                    {
                                        string paramID = reader.Value;
                                        // ReSharper disable JoinDeclarationAndInitializer
                                        string paramType;
                                        string paramValue;
                                        // ReSharper restore JoinDeclarationAndInitializer

                                        reader.MoveToAttribute("version");
                                        string paramVersion = reader.Value;
                                        reader.MoveToAttribute("dataType");
                                        // Upper-cased so that both "double" and "DOUBLE" match the
                                        // cases below.
                                        paramType = reader.Value.ToUpper(System.Globalization.CultureInfo.InvariantCulture);

                                        reader.MoveToElement(); // moves the reader back to the element node.
                                        if (!reader.IsEmptyElement)
                                        {
                                            // Moves to the first child node, whose Value is the
                                            // text or CDATA content. WriteParameters always writes
                                            // a full end tag, so an empty saved string lands here
                                            // on the end element and gives "".
                                            reader.Read(); // this is the CDATA block.
                                            paramValue = reader.Value;
                                        }
                                        else
                                        {
                                            // A self-closing element gives a null value. INT, LONG
                                            // and DOUBLE parameters then keep their default 0, and
                                            // BYTEARRAY keeps a null array.
                                            paramValue = null;
                                        }

                                        // Reset for each element so that an unknown dataType
                                        // leaves it null and the parameter is skipped.
                                        currentParameter = null;
                                        switch (paramType)
                                        {
                                            case "STRING":
                                                currentParameter = new StringParameter();
                                                // Only files older than 2.0 get entity decoding; for
                                                // example, in a 1.0 file "a&lt;b" is stored as
                                                // "a<b".
                                                if (version < 2.0)
                                                {
                                                    paramValue = ConvertASCIIToUnicode(paramValue);
                                                }

                                                currentParameter.SetValue(paramValue);
                                                break;

                                            case "INT":
                                                currentParameter = new IntParameter();
                                                int intVal;
                                                // If parsing fails, the parameter is still added,
                                                // with value 0.
                                                if (int.TryParse(paramValue, out intVal))
                                                {
                                                    currentParameter.SetValue(intVal);
                                                }

                                                break;

                                            case "LONG":
                                                currentParameter = new LongParameter();
                                                long lngVal;
                                                if (long.TryParse(paramValue, out lngVal))
                                                {
                                                    currentParameter.SetValue(lngVal);
                                                }

                                                break;

                                            case "DOUBLE":
                                                currentParameter = new DoubleParameter();
                                                // For files of version 2.0 or lower, "1,5" becomes
                                                // "1.5" and is stored as 1.5. Without the swap, the
                                                // invariant culture's thousands separator would read
                                                // "1,5" as 15.
                                                if(version <= 2.0 && paramValue!= null)
                                                {
                                                    paramValue = paramValue.Replace(',', '.');
                                                }

                                                double dblVal;
                                                if (double.TryParse(paramValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out dblVal))
                                                {
                                                    currentParameter.SetValue(dblVal);
                                                }

                                                break;

                                            case "BYTEARRAY":
                                                Encoding enc = Encoding.UTF8;
                                                currentParameter = new ByteArrayParameter();
                                                if (paramValue != null)
                                                {
                                                    // The text is turned back into bytes as UTF-8, the
                                                    // reverse of the decoding in
                                                    // PersistenceSection.WriteParameters.
                                                    byte[] paramBytes = enc.GetBytes(paramValue);
                                                    currentParameter.SetValue(paramBytes);
                                                }

                                                break;
                                        }

                                        // A parameter seen before any section is dropped.
                                        if (currentParameter != null && currentSection != null)
                                        {
                                            currentParameter.ID = paramID;
                                            currentParameter.Version = paramVersion;
                                            // A repeated parameter ID within a section throws
                                            // ArgumentException, which passes out of this method.
                                            currentSection.AddParamter(currentParameter);
                                        }
                                    }

                                    break;

                                default:
                                    // ReadOuterXml returns the element with its whole subtree and
                                    // leaves the reader after it, and the Read at the end of the
                                    // loop then moves one node further. Each unknown element
                                    // replaces the section's CustomXMLInfo, so only the last one
                                    // in a section is kept.
                                    string strCustomInfo = reader.ReadOuterXml();
                                    if (currentSection != null)
                                    {
                                        currentSection.CustomXMLInfo = strCustomInfo;
                                    }

                                    break;
                            }
                        }

                        bRead = reader.Read();
                    }
                    catch (XmlException ex)
                    {
                        ErrorWrapper xmlError = new ErrorWrapper(ex);
                        // For this one error code the bad node is stepped over and reading
                        // continues; every other XmlException goes to the outer handler.
                        if (xmlError.ErrorCode == -2146232000)
                        {
                            bRead = reader.Read();
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
            catch (System.Xml.XmlException ex)
            {
                // The error is wrapped with the file path and the line and position where parsing
                // stopped.
                throw new ApplicationException("File " + fileLocation + "\nLine " + ex.LineNumber + "\nPosition " + ex.LinePosition, ex);
            }
            finally
            {
                // The reader can be null here if recovery returned after closing it.
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Converts the ASCII to unicode.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <returns>This function converts an ASCII string to a unicode string if found with special encoded characters:
        /// &amp;#x1234; or &amp;gt;, &amp;lt;, &amp;amp;
        /// </returns>
        private static string ConvertASCIIToUnicode(string str)
        {
            // Null gives an empty string, so a pre-2.0 string parameter with a self-closing
            // element is stored as "".
            if (str == null)
            {
                return string.Empty;
            }

            string ret = string.Empty;
            char[] chars = str.ToCharArray();
            // True between an '&' and the next ';', while entity characters are being collected
            // instead of copied.
            bool convert = false;
            string encodedStr = "";
            foreach (char ch in chars)
            {
                if (!convert)
                {
                    if (ch != '&')
                    {
                        ret += ch;
                    }
                    else
                    {
                        convert = true;
                        encodedStr = string.Empty;
                    }
                }
                else
                {
                    if (ch == ';')
                    {
                        // Only hex references with at least one digit are decoded. "&#x;" falls
                        // through to the name checks and is dropped, and so is a decimal form like
                        // "&#65;".
                        if (encodedStr.StartsWith("#x") && encodedStr.Length > 2)
                        {
                            // Example: "&#x41;" gives "41" in hex, 65, which is 'A'. Invalid hex
                            // throws, and a value above 0xFFFF throws in Convert.ToChar.
                            uint enc = Convert.ToUInt32(encodedStr.Substring(2), 16);
                            ret += Convert.ToChar(enc);
                        }
                        else
                        {
                            // The names are compared case-insensitively, so "&LT;" also gives '<'.
                            if (encodedStr.ToLower() == "lt")
                            {
                                ret += '<';
                            }
                            else
                            {
                                if (encodedStr.ToLower() == "gt")
                                {
                                    ret += '>';
                                }
                                else
                                {
                                    // An unknown entity name such as "&quot;" is dropped from the
                                    // output entirely.
                                    if (encodedStr.ToLower() == "amp")
                                    {
                                        ret += '&';
                                    }
                                }
                            }
                        }

                        // Collection ends at each ';', and plain copying resumes after it.
                        convert = false;
                        encodedStr = "";
                    }
                    else
                    {
                        // If an '&' is never followed by a ';', everything after it is collected
                        // and never emitted, so "a&b" gives "a".
                        encodedStr += ch;
                    }
                }
            }

            // For example, "x&gt;y&amp;z" gives "x>y&z".
            return ret;
        }

        /// <summary>
        /// Checks the and writes the PMF file.
        /// </summary>
        /// <param name="fileLocation">The file location.</param>
        private void CheckAndWritePMFile(string fileLocation)
        {
            string bakFile = string.Empty;

            if (System.IO.File.Exists(fileLocation))
            {
                // Read-only is cleared so the file can be overwritten. Setting Normal also clears
                // any other attributes the file had.
                if ((System.IO.File.GetAttributes(fileLocation) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                {
                    System.IO.File.SetAttributes(fileLocation, System.IO.FileAttributes.Normal);
                }

                // copy the original file to a bak file
                try
                {
                    // The single backup is overwritten on every write. bakFile is set before the
                    // copy, so it is non-empty even if the copy then fails.
                    bakFile = System.IO.Path.ChangeExtension(fileLocation, "bak");
                    // An IOException from the copy is ignored, and the write goes ahead without a
                    // fresh backup.
                    System.IO.File.Copy(fileLocation, bakFile, true);
                }
                catch (System.IO.IOException)
                {
                }
            }

            // The whole document is built in memory first, so an error while building it leaves
            // the file on disk untouched.
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings ws = new XmlWriterSettings();
            ws.Indent = true;
            ws.Encoding = Encoding.Unicode;
            // ReSharper disable ImplicitlyCapturedClosure
            using (XmlWriter writer = XmlWriter.Create(sb, ws))
            // ReSharper restore ImplicitlyCapturedClosure
            {
                if (writer != null)
                {
                    writer.WriteStartDocument();

                    writer.WriteStartElement("Sections");
                    // Every write stamps version 3.0, so a legacy file loses its conversions on
                    // the next read once it has been saved.
                    writer.WriteAttributeString("version", _sectionsVersion);

                    foreach (PersistenceSection curSection in this._sections.Values)
                    {
                        writer.WriteStartElement("Section");
                        writer.WriteAttributeString("id", curSection.ID);

                        // The custom XML is written raw and unescaped, before the parameters, so
                        // it must be well-formed or the next ReadPMFile fails. A section whose
                        // custom info is the empty string writes none.
                        if (curSection.CustomXMLInfo != string.Empty)
                        {
                            // The explicit line breaks put the raw fragment on lines of its own,
                            // since the writer's indenting does not apply to raw text.
                            writer.WriteString("\r\n\t");
                            writer.WriteRaw(curSection.CustomXMLInfo);
                            writer.WriteString("\r\n\t");
                        }

                        // Writes the Parameters wrapper and one element per parameter, using the
                        // tag names this class expects on read.
                        curSection.WriteParameters(writer);
                        writer.WriteString("\r\n ");

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();

                    writer.WriteEndDocument();
                    writer.Flush();
                }
            }

            try
            {
                // ReSharper disable ImplicitlyCapturedClosure
                using (System.IO.TextWriter textWriter = new System.IO.StreamWriter(fileLocation, false, Encoding.Unicode))
                {
                    // The existing file is truncated and the built document is written as UTF-16
                    // text.
                    textWriter.Write(sb.ToString());
                }

                // ReSharper restore ImplicitlyCapturedClosure
            }
            catch
            {
                // If writing fails, the backup copy is put back before the original exception is
                // rethrown; an exception from this copy would take the place of the original one.
                if (!string.IsNullOrEmpty(bakFile))
                {
                    System.IO.File.Copy(bakFile, fileLocation, true);
                }

                throw;
            }
        }
        #endregion
    }
}
