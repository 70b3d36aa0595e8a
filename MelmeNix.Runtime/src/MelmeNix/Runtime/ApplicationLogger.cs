namespace MelmeNix.Runtime
{
    /// <summary>
    /// The runtime's application log; its callers import it statically and call none of its
    /// members yet.
    /// </summary>
    public static class ApplicationLogger
    {
    }
}
