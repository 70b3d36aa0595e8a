/*
 * Keeps the caller's description array itself, not a copy.
 */
namespace MelmeNix.Application.Infrastructure
{
    public class ProjectProperties
    {
        public ProjectProperties(string[] projectDescription)
        {
            ProjectDescription = projectDescription;
        }

        public string[] ProjectDescription { get; set; }
    }
}
