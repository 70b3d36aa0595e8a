/*
 * Custom hook run after a project has been imported.
 */
namespace MelmeNix.Application.OEMInterfaces.Project
{
    public interface IImportProjectCustomSteps
    {
        void RunCustomStepsAfterImported();
    }
}
