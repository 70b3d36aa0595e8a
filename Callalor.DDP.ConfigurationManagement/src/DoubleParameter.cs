namespace Callalor.DDP.ConfigurationManagement
{
    using Callalor.DDP.ConfigurationManagement.Exceptions;
    using System;

    /// <summary>
    /// This class represents a parameter of type double.
    /// </summary>
    public class DoubleParameter : PersistenceParameter
    {
        private double _parameterValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="DoubleParameter" /> class.
        /// </summary>
        public DoubleParameter()
        {
            // GetValue returns a boxed double, so callers must unbox as double, not as float or
            // decimal.
            this.DataType = Constants.ParameterDataType.typeDouble;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>Returns the double value.</returns>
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
            // Only a boxed double passes; an int or float argument throws even though it would
            // convert.
            if (ob is double)
            {
                this._parameterValue = (double)ob;
            }
            else
            {
                throw new ParameterTypeException(this.ID, Constants.ParameterDataType.typeDouble);
            }
        }
    }
}
