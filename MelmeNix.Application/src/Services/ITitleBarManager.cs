/*
 * A single call that asks for the title bar to be updated.
 */
namespace MelmeNix.Application.Services {
    public interface ITitleBarManager {
        void UpdateTitleBar();
    }
}
