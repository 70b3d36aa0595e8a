/*
 * Custom hook run after a new project has been created.
 */
namespace MelmeNix.Application.OEMInterfaces.Project
{
    public interface INewProjectCustomSteps
    {
        void RunCustomStepsAfterCreated();
    }
}
