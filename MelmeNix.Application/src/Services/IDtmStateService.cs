/*
 * Turns a DTMStateEnum value into state information text.
 */
namespace MelmeNix.Application.Services
{
    using MelmeNix.Runtime;

    public interface IDtmStateService
    {
        string GetStateInformation(DTMStateEnum state);
    }
}
