namespace Callalor.DDP.ConfigurationManagement
{
    using Callalor.DDP.ConfigurationManagement.Exceptions;
    using System;

    /// <summary>
    /// This class represents a parameter of type int.
    /// </summary>
    public class IntParameter : PersistenceParameter
    {
        private int _parameterValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="IntParameter" /> class.
        /// </summary>
        public IntParameter()
        {
            // GetValue returns a boxed int; a caller unboxing it as long fails at runtime.
            this.DataType = Constants.ParameterDataType.typeInt;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>Returns the int value.</returns>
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
            // A boxed long or short is rejected here, because the is-test does not widen or narrow
            // numeric types.
            if (ob is int)
            {
                this._parameterValue = (int)ob;
            }
            else
            {
                throw new ParameterTypeException(this.ID, Constants.ParameterDataType.typeInt);
            }
        }
    }
}
