using System.Globalization;

/// <summary>
/// The strings this part hides behind numbers. Their text is not shipped: each number stands for
/// itself, so file and setting names made from them are placeholders.
/// </summary>
internal static class ResourceStrings
{
    internal static string bk(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
