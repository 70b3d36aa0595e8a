/*
 * Combines an array of classification names into one string.
 */
namespace MelmeNix.Application.Services
{
    public interface IClassificationValueProvider
    {
        string ComposeClassification(string[] classificationNames);
    }
}
