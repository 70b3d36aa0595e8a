// Stand-in for the FDT standard's binary serialization helpers (namespace Fdt.BinarySerialization), written from the repo's callers.
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Fdt.BinarySerialization
{
    /// <summary>
    /// Serializes any object field by field, so that types without [Serializable] can be written
    /// and read by a binary formatter.
    /// </summary>
    public class SerializationSurrogate : ISerializationSurrogate
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            for (Type type = obj.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(FieldFlags | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized)
                    {
                        continue;
                    }

                    info.AddValue(type.Name + "+" + field.Name, field.GetValue(obj), field.FieldType);
                }
            }
        }

        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            for (Type type = obj.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(FieldFlags | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized)
                    {
                        continue;
                    }

                    field.SetValue(obj, info.GetValue(type.Name + "+" + field.Name, field.FieldType));
                }
            }

            return obj;
        }
    }
}
