/*
 * A WPF ICommand tied to an executable or document function, with an enabled flag and an
 * Unregister method.
 */
namespace MelmeNix.Application.Services
{
    using Fdt.Dtm.Functions;
    using System.Windows.Input;

    public interface IFunctionDeviceCommand : ICommand
    {
        ExecutableFunction ExecutableFunction { get; set; }

        bool IsFunctionEnabled { get; set; }

        DocumentFunction DocumentFunction { set; get; }

        void Unregister();
    }
}
