namespace Callalor.DDP.ConfigurationManagement
{
    using Callalor.DDP.ConfigurationManagement.Exceptions;
    using System;

    /// <summary>
    /// This class represents a parameter of type long.
    /// </summary>
    public class LongParameter : PersistenceParameter
    {
        private long _parameterValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="LongParameter" /> class.
        /// </summary>
        public LongParameter()
        {
            // GetValue returns a boxed long; unboxing it as int fails at runtime.
            this.DataType = Constants.ParameterDataType.typeLong;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>Returns the long value.</returns>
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
            // An int argument is rejected, so callers must pass a long literal such as 5L.
            if (ob is long)
            {
                this._parameterValue = (long)ob;
            }
            else
            {
                throw new ParameterTypeException(this.ID, Constants.ParameterDataType.typeLong);
            }
        }
    }
}
