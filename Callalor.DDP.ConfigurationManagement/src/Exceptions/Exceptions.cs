namespace Callalor.DDP.ConfigurationManagement.Exceptions
{
    using Callalor.DDP.BaseUtils.Utils;
    using Callalor.DDP.FoundationObjects.Exceptions;
    using System;
    using System.Text;

    /// <summary>
    /// A base class of exceptions for Schema Manager exceptions.
    /// </summary>
    public class ConfigurationManagementException : DDPApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the ConfigurationManagementException class.
        /// </summary>
        public ConfigurationManagementException()
            : base("DesktopApplicationLoadException")
        {
            // The message text is set after the base constructor has run, so it replaces whatever
            // the base formatting produced.
            this.FormatException();
        }

        /// <summary>
        /// Initializes a new instance of the ConfigurationManagementException class.
        /// </summary>
        /// <param name="innerException">Exceptions
        /// related to this Load failure.</param>
        public ConfigurationManagementException(Exception innerException)
            : base("DesktopApplicationLoadException", innerException)
        {
            this.FormatException();
        }

        /// <summary>
        /// Format this exception with an appropriate message.
        /// </summary>
        protected override void FormatException()
        {
            base.FormatException();
            // One fixed message covers both load and save failures; the inner exception carries
            // the specific cause.
            this.messageText = "An error has occurred saving or retrieving data to be persisted.";
        }
    }

    /// <summary>
    /// An exception that occurs if the value assigned does not match the data type for the parameter.
    /// <remarks>This exception occurs when a data type for the value does not match the data type using the SetValue function
    /// or when the data type does not match between saved information for the parameter and the get return type.</remarks>
    /// </summary>
    public class ParameterTypeException : DDPApplicationException
    {
        private readonly string _parameterId;
        private readonly string _expectedDataType;
        private readonly string _actualDataType;

        /// <summary>
        /// Initializes a new instance of the ParameterTypeException class.
        /// </summary>
        /// <param name="innerException">Exceptions
        /// related to this load failure.</param>
        /// <param name="parameterId"> The parameter identifier.</param>
        /// <param name="expectedDataType">The data type of the parameter that was expected</param>
        public ParameterTypeException(Exception innerException, string parameterId, Constants.ParameterDataType expectedDataType)
            : base("DesktopApplicationLoadException", innerException)
        {
            this._parameterId = parameterId;
            // Types are stored as display strings at construction so that FormatException can
            // build the message without the enum.
            this._expectedDataType = Constants.GetStringFromType(expectedDataType);
            this.FormatException();
        }

        /// <summary>
        /// Initializes a new instance of the ParameterTypeException class.
        /// </summary>
        /// <param name="parameterId"> The parameter identifier.</param>
        /// <param name="expectedDataType">The data type of the parameter that was expected for the value</param>
        public ParameterTypeException(string parameterId, Constants.ParameterDataType expectedDataType)
            : base("DesktopApplicationLoadException")
        {
            this._parameterId = parameterId;
            this._expectedDataType = Constants.GetStringFromType(expectedDataType);
            this.FormatException();
        }

        /// <summary>
        /// Initializes a new instance of the ParameterTypeException class.
        /// </summary>
        /// <param name="parameterId">The parameter identifier.</param>
        /// <param name="expectedDataType">The data type of the parameter that was expected</param>
        /// <param name="actualDataType">The data type of the parameter that was in the configuration for this parameter.</param>
        public ParameterTypeException(string parameterId, Constants.ParameterDataType expectedDataType, Constants.ParameterDataType actualDataType)
            : base("DesktopApplicationLoadException")
        {
            this._parameterId = parameterId;
            this._expectedDataType = Constants.GetStringFromType(expectedDataType);
            // Only this constructor sets the actual type; the other two leave it null, and the
            // message then omits that line.
            this._actualDataType = Constants.GetStringFromType(actualDataType);
            this.FormatException();
        }

        /// <summary>
        /// Format this exception with an appropriate message.
        /// </summary>
        protected override void FormatException()
        {
            base.FormatException();
            StringBuilder bld = new StringBuilder();
            bld.AppendLine("Value type does not match parameter type.");
            bld.Append("Parameter ID = ");
            bld.AppendLine(this._parameterId);
            bld.Append("The expected type is = ");
            bld.AppendLine(this._expectedDataType);
            // The actual-type line appears only for a mismatch between a stored parameter and the
            // type requested on read, not for a bad SetValue argument.
            if (!string.IsNullOrEmpty(this._actualDataType))
            {
                bld.Append("The actual type is = ");
                bld.AppendLine(this._actualDataType);
            }

            // Example: ID "Key1", expected Int, actual String gives three lines: the mismatch
            // notice, "Parameter ID = Key1", "The expected type is = Int", then "The actual type
            // is = String".
            this.messageText = bld.ToString();
        }
    }
}
