using System.Text.RegularExpressions;

namespace Callalor.DDP.BaseUtils.CommandLineHelper
{
    /// <summary>
    /// A custom RegEx that finds the separators in commandline arguments:
    /// a leading "-", "--" or "/", and "=" or ":" between name and value.
    /// e.g. splitting "-help=true" gives "", "help", "true"
    /// </summary>
    public class SplitterRegEx : Regex
    {
        /// <summary>
        /// A custom RegEx that finds the separators in commandline arguments:
        /// a leading "-", "--" or "/", and "=" or ":" between name and value.
        /// e.g. splitting "-help=true" gives "", "help", "true"
        /// </summary>
        public SplitterRegEx()
            : base("^-{1,2}|^/|=|:", RegexOptions.IgnoreCase | RegexOptions.Compiled)
        {
        }
    }
}
