namespace Callalor.DDP.ConfigurationManagement
{
    /// <summary>
    /// A class of constants for the PersistenceManager.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// The Element Name for a parameter.
        /// </summary>
        public const string parameterElementTagName = "Parameter_8266329C-505B-449a-A27E-D18E67B1CA50";

        /// <summary>
        /// The Element tag Name for the parameters for each section.
        /// </summary>
        public const string parametersElementTagName = "Parameters_F9E706C3-4215-43e5-9A63-A22A8F3E8F70";

        /// <summary>
        /// Supported sections version.
        /// </summary>
        public const string sectionsVersion = "3.0";

        /// <summary>
        /// Converts the string to type.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>The Parameter type as a string.</returns>
        public static string GetStringFromType(Constants.ParameterDataType dataType)
        {
            // An enum value outside the listed cases yields an empty string, which
            // ParameterTypeException treats as "no actual type".
            string typeString = string.Empty;
            switch (dataType)
            {
                case ParameterDataType.typeLong:
                    // These names are only for messages; the file's dataType attribute uses the
                    // lower-case spellings written in PersistenceSection.
                    typeString = "Long";
                    break;
                case ParameterDataType.typeInt:
                    typeString = "Int";
                    break;
                case ParameterDataType.typeString:
                    typeString = "String";
                    break;
                case ParameterDataType.typeDouble:
                    typeString = "Double";
                    break;
                case ParameterDataType.typeByteArray:
                    typeString = "ByteArray";
                    break;
                default:
                    break;
            }

            return typeString;
        }

        /// <summary>
        /// An enumeration of the type of data for a parameter.
        /// </summary>
        public enum ParameterDataType : int
        {
            /// <summary>
            /// The type of the long.
            /// </summary>
            typeLong,   // Long parameter data type:   int64_t

            /// <summary>
            /// The type of the double.
            /// </summary>
            typeDouble, // Double parameter data type: double

            /// <summary>
            /// The type of the string.
            /// </summary>
            typeString,  // String parameter data type: _string

            /// <summary>
            /// The type of the int.
            /// </summary>
            typeInt,  // Integer parameter data type: int

            /// <summary>
            /// The type of the byte array.
            /// </summary>
            typeByteArray, // Byte array parameter data type
        }
    }
}
