/// <summary>
/// Contract for an untyped value source with a boolean check, object getter and refresh.
/// </summary>
internal interface IDataSource
{
    bool HasValue();

    object GetValue();

    void Refresh();
}
