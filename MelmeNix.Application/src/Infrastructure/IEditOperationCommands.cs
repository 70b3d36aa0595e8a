/*
 * Groups the cut, copy and paste ICommand instances under one interface.
 */
using System.Windows.Input;

namespace MelmeNix.Application.Infrastructure
{
    public interface IEditOperationCommands
    {
        ICommand CutCommand { get; }

        ICommand CopyCommand { get; }

        ICommand PasteCommand { get; }
    }
}
