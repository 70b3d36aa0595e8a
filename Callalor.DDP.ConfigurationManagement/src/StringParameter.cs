/*
 * Holds a string parameter value; the constructor marks DataType as string and SetValue stores
 * only strings, throwing ParameterTypeException with the parameter's ID otherwise.
 */
namespace Callalor.DDP.ConfigurationManagement
{
    public class StringParameter : PersistenceParameter
    {
        private string _parameterValue;

        public StringParameter()
        {
            DataType = Constants.ParameterDataType.typeString;
        }

        public override object GetValue()
        {
            return _parameterValue;
        }

        public override void SetValue(object ob)
        {
            // A null argument fails the is-check, so it throws rather than clearing the value.
            if (ob is string)
            {
                _parameterValue = (string)ob;
                return;
            }

            throw new Callalor.DDP.ConfigurationManagement.Exceptions.ParameterTypeException(this.ID, Constants.ParameterDataType.typeString);
        }
    }
}
