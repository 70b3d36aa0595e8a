using System.Text.RegularExpressions;

namespace Callalor.DDP.BaseUtils.CommandLineHelper
{
    /// <summary>
    /// Cuts off leading and trailing quotations.
    /// e.g. "'true'" -> "true"
    /// </summary>
    public class RemoverRegEx : Regex
    {
        /// <summary>
        /// Cuts off leading and trailing quotations.
        /// e.g. "'true'" -> "true"
        /// </summary>
        public RemoverRegEx()
            : base("^['\"]?(.*?)['\"]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled)
        {
        }
    }
}
