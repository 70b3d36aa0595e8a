namespace Callalor.DDP.ConfigurationManagement
{
    using Callalor.DDP.ConfigurationManagement.Exceptions;
    using System;

    /// <summary>
    /// Class that defines a Parameter that persists to a section for a configuration file.
    /// </summary>
    public class PersistenceParameter
    {
        private string _parameterID;
        private string _version;
        private Constants.ParameterDataType _dataType;

        /// <summary>
        /// ID for the parameter.
        /// </summary>
        /// <value>string</value>
        public string ID
        {
            get
            {
                return this._parameterID;
            }

            set
            {
                this._parameterID = value;
            }
        }

        /// <summary>
        /// Version of this parameter info.
        /// </summary>
        /// <value>string</value>
        public string Version
        {
            get
            {
                return this._version;
            }

            set
            {
                this._version = value;
            }
        }

        /// <summary>
        /// Data type for this parameter.
        /// </summary>
        /// <value>A Constants.ParameterDataType enumeration of the data type.</value>
        public Constants.ParameterDataType DataType
        {
            get
            {
                return this._dataType;
            }

            set
            {
                this._dataType = value;
            }
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="ob">The ob.</param>
        public virtual void SetValue(object ob)
        {
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>Tries to return the value it has.</returns>
        public virtual object GetValue()
        {
            // The base class holds no value, so a parameter of an unknown kind reads back as null.
            return null;
        }
    }

    /// <summary>
    /// This class represents a parameter containing a byte array.
    /// </summary>
    public class ByteArrayParameter : PersistenceParameter
    {
        private byte[] _parameterValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ByteArrayParameter" /> class.
        /// </summary>
        public ByteArrayParameter()
        {
            // The data type is fixed at construction; WriteParameters picks the XML dataType
            // attribute and the cast from it, so it must match the subclass.
            this.DataType = Constants.ParameterDataType.typeByteArray;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>Returns the byte array value.</returns>
        public override object GetValue()
        {
            return this._parameterValue;
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="ob">The value.</param>
        /// <exception cref="ParameterTypeException"> Throws a Parameter Type exception
        /// if the value does not match the data type for this parameter.</exception>
        public override void SetValue(object ob)
        {
            // A null argument fails this test and throws, so a byte-array parameter cannot be set
            // back to null through SetValue.
            if (ob is byte[])
            {
                this._parameterValue = (byte[])ob;
            }
            else
            {
                // Only the expected type is reported here, because the actual runtime type of the
                // value is not a ParameterDataType.
                throw new ParameterTypeException(this.ID, Constants.ParameterDataType.typeByteArray);
            }
        }
    }
}
