/*
 * Custom hook run after an existing project has been opened.
 */
namespace MelmeNix.Application.OEMInterfaces.Project
{
    public interface IOpenProjectCustomSteps
    {
        void RunCustomStepsAfterOpened();
    }
}
