/*
 * Lists five DTM kinds with fixed numeric values from zero to four.
 */
namespace MelmeNix.Runtime
{
    public enum DTMType
    {
        communication = 0,
        gateway = 1,
        block = 2,
        module = 3,
        device = 4,
    }
}
