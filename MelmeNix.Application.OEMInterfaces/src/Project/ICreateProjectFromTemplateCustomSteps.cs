/*
 * Custom hook run after a project is created from a template.
 */
namespace MelmeNix.Application.OEMInterfaces.Project
{
    public interface ICreateProjectFromTemplateCustomSteps
    {
        void RunCustomStepsAfterCreatedFromTemplate();
    }
}
