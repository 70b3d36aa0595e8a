/*
 * Holds one section: its parameters keyed by ID, plus one raw XML fragment stored as
 * CustomXMLInfo. Saving goes through SetParameterVersion and then SetParameterValue, which create
 * a parameter of the requested type when it is missing or swap in a new one when the type changes.
 * Reading goes through GetParameterValue, which never creates anything and insists that the stored
 * type matches. WriteParameters turns the dictionary into the Parameters and Parameter elements
 * that PersistenceFileContent.ReadPMFile parses back.
 */
namespace Callalor.DDP.ConfigurationManagement
{
    using Callalor.DDP.ConfigurationManagement.Exceptions;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Holds the contents of a section in the persistence file.
    /// </summary>
    public class PersistenceSection
    {
        /// <summary>
        /// Assigned to newly created parameters and written as every parameter's version attribute,
        /// whatever its Version property holds.
        /// </summary>
        private const string ParameterSectionVersion = "2.0";
        private string _sectionID;
        /// <summary>
        /// Null until set. ReadPMFile fills it from the outer XML of an unknown element, and
        /// CheckAndWritePMFile writes it back raw.
        /// </summary>
        private string _customXMLInfo;
        /// <summary>
        /// Keys are parameter IDs compared ordinally and case-sensitively; each value is a typed
        /// subclass whose DataType is set in its constructor.
        /// </summary>
        private readonly Dictionary<string, PersistenceParameter> _parameters;

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistenceSection" /> class.
        /// </summary>
        public PersistenceSection()
        {
            this._parameters = new Dictionary<string, PersistenceParameter>();
        }

        /// <summary>
        /// Gets or sets the unique ID of the section.
        /// </summary>
        /// <value>The string GUID of the section.</value>
        public string ID
        {
            get
            {
                return this._sectionID;
            }

            set
            {
                this._sectionID = value;
            }
        }

        /// <summary>
        /// Holds the XML tags beginning and ending within a Section (outside the parameter section)
        /// within the persistence file.
        /// </summary>
        /// <value>The custom XML info.</value>
        public string CustomXMLInfo
        {
            get
            {
                return this._customXMLInfo;
            }

            set
            {
                this._customXMLInfo = value;
            }
        }

        /// <summary>
        /// Adds the paramter.
        /// </summary>
        /// <param name="param">The param.</param>
        public void AddParamter(PersistenceParameter param)
        {
            // Throws ArgumentException if the ID is already present, which makes a file with a
            // repeated parameter ID fail to load.
            this._parameters.Add(param.ID, param);
        }

        /// <summary>
        /// Sets the parameter value.
        /// </summary>
        /// <param name="parameterID">The parameter ID.</param>
        /// <param name="parameterValue">The parameter value.</param>
        /// <param name="dataType">Type of the data.</param>
        public void SetParameterValue(string parameterID, object parameterValue, Constants.ParameterDataType dataType)
        {
            // This overload adds a parameter of the requested type when the ID is missing, so a
            // new parameter is already in the dictionary before its value is set. If SetValue then
            // throws, it stays there with its default value.
            PersistenceParameter parameter = this.GetParameter(parameterID, dataType);
            if (parameter != null)
            {
                if (parameter.DataType != dataType)
                {
                    // When the type changes, a new parameter is built and given its value before
                    // the old one is removed. If the value does not fit, the exception leaves the
                    // old parameter in place. For example, int "Key1" saved with a string becomes
                    // a StringParameter with the same ID and version.
                    PersistenceParameter newParameter = CreateNewParameter(dataType);
                    newParameter.ID = parameter.ID;
                    newParameter.Version = parameter.Version;
                    newParameter.SetValue(parameterValue);
                    this._parameters.Remove(parameter.ID);
                    this._parameters.Add(newParameter.ID, newParameter);
                }
                else
                {
                    parameter.SetValue(parameterValue);
                }
            }
        }

        /// <summary>
        /// Sets the parameter version.
        /// </summary>
        /// <param name="parameterID">The parameter ID.</param>
        public void SetParameterVersion(string parameterID)
        {
            // Uses the lookup that does not create, so an unknown ID is a no-op.
            PersistenceParameter parameter = this.GetParameter(parameterID);
            if (parameter != null)
            {
                parameter.Version = ParameterSectionVersion;
            }
        }

        /// <summary>
        /// Gets the parameter value.
        /// </summary>
        /// <param name="parameterID">The parameter ID.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>The parameter based on the parameter ID and the type.</returns>
        /// <exception cref="ParameterTypeException"> Throws a Parameter Type exception
        /// if the value does not match the data type for this parameter.</exception>
        public object GetParameterValue(string parameterID, Constants.ParameterDataType dataType)
        {
            object value = null;
            // The lookup does not create, so reading a missing parameter returns null and adds
            // nothing.
            PersistenceParameter parameter = this.GetParameter(parameterID);
            if (parameter != null)
            {
                if (parameter.DataType == dataType)
                {
                    value = parameter.GetValue();
                }
                else
                {
                    // For example, a parameter stored as a double and asked for as typeInt gives a
                    // message with expected type Int and actual type Double.
                    throw new ParameterTypeException(parameterID, dataType, parameter.DataType);
                }
            }

            return value;
        }

        /// <summary>
        /// Deletes the parameter.
        /// </summary>
        /// <param name="parameterID">The parameter ID.</param>
        public void DeleteParameter(string parameterID)
        {
            this._parameters.Remove(parameterID);
        }

        /// <summary>
        /// Writes the parameters.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void WriteParameters(XmlWriter writer)
        {
            // The wrapper is written even for a section with no parameters.
            writer.WriteStartElement(Constants.parametersElementTagName);
            foreach (PersistenceParameter param in this._parameters.Values)
            {
                writer.WriteStartElement(Constants.parameterElementTagName);
                writer.WriteAttributeString("id", param.ID);
                writer.WriteAttributeString("version", ParameterSectionVersion);

                // Each branch casts with "as" according to DataType, which matches the subclass
                // because every subclass sets its own DataType in its constructor.
                switch (param.DataType)
                {
                    case Constants.ParameterDataType.typeString:
                        StringParameter parameter = param as StringParameter;
                        writer.WriteAttributeString("dataType", "string");
                        writer.WriteString(parameter.GetValue().ToString());
                        break;

                    case Constants.ParameterDataType.typeInt:
                        IntParameter intParameter = param as IntParameter;
                        writer.WriteAttributeString("dataType", "int");
                        writer.WriteString(intParameter.GetValue().ToString());
                        break;

                    case Constants.ParameterDataType.typeLong:
                        LongParameter lngParameter = param as LongParameter;
                        writer.WriteAttributeString("dataType", "long");
                        writer.WriteString(lngParameter.GetValue().ToString());
                        break;

                    case Constants.ParameterDataType.typeDouble:
                        writer.WriteAttributeString("dataType", "double");
                        DoubleParameter dblParameter = param as DoubleParameter;
                        double val = (double)dblParameter.GetValue();
                        // With the invariant culture, 1.5 is written as "1.5" whatever the
                        // machine's locale, and ReadPMFile parses it back with the same culture.
                        writer.WriteString(val.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        break;

                    case Constants.ParameterDataType.typeByteArray:
                        writer.WriteAttributeString("dataType", "bytearray");
                        ByteArrayParameter baParameter = param as ByteArrayParameter;
                        Encoding enc = Encoding.UTF8;
                        // The bytes are decoded as UTF-8 text and re-encoded on read, so the round
                        // trip is exact only for arrays that are valid UTF-8; other byte sequences
                        // are replaced during decoding.
                        string bytesToString = enc.GetString((byte[])baParameter.GetValue());
                        writer.WriteString(bytesToString); // this puts the bytes as a string
                        break;

                    default:
                        // convert as a string type
                        StringParameter stringParameter = param as StringParameter;
                        writer.WriteAttributeString("dataType", "string");
                        writer.WriteString(stringParameter.GetValue().ToString());
                        break;
                }

                // A full end tag is written even for an empty value, so on read the element is
                // never self-closing and an empty string comes back as "" rather than null.
                writer.WriteFullEndElement();
            }

            // Closes the Parameters wrapper with a full end tag as well.
            writer.WriteFullEndElement();
        }

        /// <summary>
        /// Used only for saving: it returns the existing parameter whatever its type and leaves
        /// type changes to SetParameterValue.
        /// </summary>
        private PersistenceParameter GetParameter(string parameterID, Constants.ParameterDataType dataType)
        {
            PersistenceParameter parameter;
            if (this._parameters.TryGetValue(parameterID, out parameter))
            {
                return parameter;
            }

            switch (dataType)
            {
                case Constants.ParameterDataType.typeString:
                    parameter = new StringParameter();
                    break;

                case Constants.ParameterDataType.typeInt:
                    parameter = new IntParameter();
                    break;

                case Constants.ParameterDataType.typeLong:
                    parameter = new LongParameter();
                    break;

                case Constants.ParameterDataType.typeDouble:
                    parameter = new DoubleParameter();
                    break;

                case Constants.ParameterDataType.typeByteArray:
                    parameter = new ByteArrayParameter();
                    break;

                // Reached only by a dataType value outside the named members, for example an int
                // cast to the enum.
                default:
                    // default to string type for any other data type
                    parameter = new StringParameter();
                    break;
            }

            parameter.ID = parameterID;
            // New parameters get version 2.0, which is why SetParameterVersion does not need to
            // run for them.
            parameter.Version = ParameterSectionVersion;
            this._parameters.Add(parameterID, parameter);

            return parameter;
        }

        private PersistenceParameter GetParameter(string parameterID)
        {
            PersistenceParameter parameter;
            // Leaves the parameter null when the ID is absent, and callers treat null as "not
            // stored".
            this._parameters.TryGetValue(parameterID, out parameter);
            return parameter;
        }

        /// <summary>
        /// Builds a parameter for a type change, with the same type mapping as GetParameter; unlike
        /// GetParameter it adds nothing to the dictionary and sets no ID.
        /// </summary>
        private static PersistenceParameter CreateNewParameter(Constants.ParameterDataType dataType)
        {
            PersistenceParameter parameter;
            switch (dataType)
            {
                case Constants.ParameterDataType.typeString:
                    parameter = new StringParameter();
                    break;

                case Constants.ParameterDataType.typeLong:
                    parameter = new LongParameter();
                    break;

                case Constants.ParameterDataType.typeInt:
                    parameter = new IntParameter();
                    break;

                case Constants.ParameterDataType.typeDouble:
                    parameter = new DoubleParameter();
                    break;

                case Constants.ParameterDataType.typeByteArray:
                    parameter = new ByteArrayParameter();
                    break;

                default:
                    // default is string type
                    parameter = new StringParameter();
                    break;
            }

            return parameter;
        }
    }
}
