// Stand-in for the FDT standard's catalogue entry interfaces (namespace Fdt.Interfaces), written from the repo's callers.
using System;

namespace Fdt.Interfaces
{
    /// <summary>
    /// How well a catalogue entry matches a scanned device.
    /// </summary>
    public enum MatchLevel
    {
        strucDtmND,
        DeviceType,
        DeviceRevision
    }

    /// <summary>
    /// The result of matching a scanned device against a catalogue entry.
    /// </summary>
    [Serializable]
    public class DeviceIdentMatchResult
    {
        public DeviceIdentMatchResult(MatchLevel matchLevel)
        {
            MatchLevel = matchLevel;
        }

        public MatchLevel MatchLevel { get; private set; }
    }

    public interface ILanguageEntry
    {
        int LCID { get; }
    }

    public interface IDataSetFormatEntry
    {
        string Id { get; }

        string Description { get; }
    }

    public interface ISupportedDataSetFormatEntry
    {
        string ID { get; }

        string Description { get; }

        string SupportLevel { get; }
    }
}
