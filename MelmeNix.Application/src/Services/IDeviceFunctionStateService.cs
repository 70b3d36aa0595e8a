/*
 * Gives a bool state for a DTM function item, and tells whether a function id, which may be null,
 * is opened.
 */
namespace MelmeNix.Application.Services
{
    using Fdt.Dtm.Functions;
    using MelmeNix.Runtime;

    public interface IDeviceFunctionStateService
    {
        bool GetFunctionItemState(IDTMProxy dtmProxy, FunctionItem functionItem, int? functionId);

        bool IsDtmFunctionOpened(int? functionId);
    }
}
