/*
 * Serializes objects to text or to a file and reads them back. Overloads accept a target type and
 * extra known types, and results must be reference types.
 */
namespace MelmeNix.Application.Infrastructure
{
    public interface IDataContractHelper
    {
        string Serialize(object obj);

        void Serialize(object obj, string path);

        string Serialize(object obj, System.Type[] knownTypes);

        T DeserializeFromFile<T>(string path) where T : class;

        T Deserialize<T>(string xml) where T : class;

        T Deserialize<T>(System.Type type, string xml) where T : class;

        T Deserialize<T>(System.Type type, System.Type[] knownTypes, string xml) where T : class;
    }
}
