// Stand-in for the FDT 1.2 COM interop interfaces (namespace Jigfdt.Fdt100), written from the repo's callers.
// FDT 1.2 hands XML documents as strings across these interfaces.

namespace Jigfdt.Fdt100
{
    /// <summary>
    /// The frame side of an FDT 1.2 DTM.
    /// </summary>
    public interface IFdtContainer
    {
    }

    /// <summary>
    /// Events a communication channel raises back to a DTM.
    /// </summary>
    public interface IFdtCommunicationEvents
    {
    }

    /// <summary>
    /// Communication a channel offers an FDT 1.2 DTM.
    /// </summary>
    public interface IFdtCommunication
    {
        bool TransactionRequest(string dtmId, string tRqXml);

        string GetSupportedProtocols();

        bool SequenceBegin(string sBstring);

        bool SequenceStart(string sBstring);

        bool SequenceEnd(string sBstring);
    }

    /// <summary>
    /// A channel that lets the frame set up its sub topology.
    /// </summary>
    public interface IFdtChannelSubTopology2
    {
    }

    /// <summary>
    /// An FDT 1.2 DTM.
    /// </summary>
    public interface IDtm
    {
        bool Environment(string paramList, IFdtContainer fdtContainer);

        bool InitNew(string paramList);

        bool Config(string paramList);

        bool SetCommunication(IFdtCommunication communication);

        bool PrepareToRelease();

        bool PrepareToReleaseCommunication();

        bool ReleaseCommunication();

        bool PrepareToDelete();

        bool SetLanguage(int textId);

        string GetFunctions(string functionClass);

        bool InvokeFunctionRequest(string function, string paramList);

        bool PrivateDialogEnabled(bool enabled);
    }

    /// <summary>
    /// Information an FDT 1.2 DTM gives about itself.
    /// </summary>
    public interface IDtmInformation
    {
    }

    /// <summary>
    /// Parameter access of an FDT 1.2 DTM.
    /// </summary>
    public interface IDtmParameter
    {
        string GetParameters(string pcParamsToGet);

        bool SetParameters(string paramTags, string paramList);
    }

    /// <summary>
    /// Single instance data access of an FDT 1.2 DTM.
    /// </summary>
    public interface IDtmSingleInstanceDataAccess
    {
        string GetItemList();

        string Read(string itemName);

        string Write(string paramList);
    }
}
