/*
 * One login call that returns a bool result.
 */
namespace MelmeNix.Application.Services
{
    public interface ILoginService
    {
        bool DoLogin();
    }
}
