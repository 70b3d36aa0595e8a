/// <summary>
/// Immutable pairing of a name with a CommunicationHandler. Both are stored as given and returned
/// through getter methods.
/// </summary>
internal sealed class NameInfoPair
{
    private readonly string _name;
    private readonly CommunicationHandler _info;

    public NameInfoPair(string name, CommunicationHandler info)
    {
        _name = name;
        _info = info;
    }

    public string GetName()
    {
        return _name;
    }

    public CommunicationHandler GetInfo()
    {
        return _info;
    }
}
