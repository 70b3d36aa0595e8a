namespace MelmeNix.Runtime.Utilities
{
    /// <summary>
    /// A catalogue identification value given as regular expressions the device's value is to
    /// match, instead of one value.
    /// </summary>
    public class RegExpIdentAttribute : IdentAttribute
    {
        public RegExpIdentAttribute (string name, string [ ] regularExpressions)
            : base (name, string.Join ("\n", regularExpressions))
        {
            this.RegularExpressions = regularExpressions;
        }

        public string [ ] RegularExpressions { get; private set; }
    }
}
