/*
 * Holds the single RegisterProduct action.
 */
namespace MelmeNix.Application.Services
{
    public interface IInfoManagementActions
    {
        IAction RegisterProduct { get; }
    }
}
