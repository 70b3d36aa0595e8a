namespace MelmeNix.Runtime
{
    /// <summary>
    /// The factory side of the runtime frame's assembly; the frame's about page reads the runtime's
    /// version from the assembly that holds it.
    /// </summary>
    public class RuntimeFrameFactory
    {
    }
}
