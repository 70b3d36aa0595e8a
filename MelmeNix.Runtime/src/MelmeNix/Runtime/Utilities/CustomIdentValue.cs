namespace MelmeNix.Runtime.Utilities
{
    /// <summary>
    /// A device specific identification value of a catalogue entry, under its protocol specific
    /// name; given as regular expressions when RegexAttributes is set.
    /// </summary>
    public class CustomIdentValue : SimpleIdentAttribute
    {
        public CustomIdentValue (string protocolSpecificName, string value, string dataType, RegExpIdentAttribute regexAttributes)
            : base (value, dataType)
        {
            this.ProtocolSpecificName = protocolSpecificName;
            this.RegexAttributes = regexAttributes;
        }

        public RegExpIdentAttribute RegexAttributes { get; private set; }
    }
}
