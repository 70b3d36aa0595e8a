/*
 * Custom hook run after a project template has been opened.
 */
namespace MelmeNix.Application.OEMInterfaces.Project
{
    public interface IOpenProjectTemplateCustomSteps
    {
        void RunCustomStepsAfterTemplateOpened();
    }
}
