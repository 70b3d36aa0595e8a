/*
 * Exposes the action that replaces a DTM as a read-only property.
 */
namespace MelmeNix.Application.Services {
    public interface IReplaceDtmActions {
        IAction ReplaceDtmAction { get; }
    }
}
