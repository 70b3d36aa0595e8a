/*
 * Read-only DTM id and function id strings of a window.
 */
namespace MelmeNix.Application.Services
{
    public interface IEnvironmentWindowBaseInfo
    {
        string DTMID { get; }

        string FunctionID { get; }
    }
}
