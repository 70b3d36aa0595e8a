/*
 * Saves, removes and reads project attributes by key; TryReadAttribute reports through its bool
 * whether a value was found.
 */
namespace MelmeNix.Application.Services
{
    public interface IProjectAttributesAccessor
    {
        void SaveAsAttribute(string attributeKey, string attributeValue);

        void RemoveAttribute(string attributeKey);

        string ReadAttribute(string attributeKey);

        bool TryReadAttribute(string attributeKey, out string attributeValue);
    }
}
