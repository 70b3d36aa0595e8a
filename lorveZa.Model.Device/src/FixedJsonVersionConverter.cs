/*
 * Extends the Json.NET Version converter so a System.Version can also be read from a JSON object
 * with Major, Minor, Build and Revision fields, as in the sample below. Any other token goes to
 * the base converter unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace lorveZa.Model.Device
{
    /*
         {
            "SourceAssembly":  "Newtonsoft.Json, Version=6.0.1.17369, Culture=neutral, PublicKeyToken=30ad4fe6b2a6aeed",
            "Type":  "System.Collections.Generic.Dictionary`2[\u0027System.String\u0027,[System.Int32, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089]]",
            "Comparer":  {
                             "SourceAssembly":  "Newtonsoft.Json, Version=6.0.1.17369, Culture=neutral, PublicKeyToken=30ad4fe6b2a6aeed",
                             "Type":  "System.StringComparer",
                             "StaticProperty":  "OrdinalIgnoreCase"
                         },
            "Major":  3,
            "Minor":  11,
            "Build":  0,
            "Revision":  1375
        }
*/
    public class FixedJsonVersionConverter: VersionConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // An object token means the four-field form. It is read whole into a dictionary, which
            // also moves the reader past the closing brace.
            if (reader.TokenType == JsonToken.StartObject)
            {
                Dictionary<string, object> idicitonary = serializer.Deserialize<Dictionary<string, object>>(reader);

                // Each part is raised to at least zero because the four-argument Version
                // constructor throws on negatives. For example, Build -1 becomes 0. A missing key
                // throws KeyNotFoundException.
                return new Version(Math.Max(Convert.ToInt32(idicitonary["Major"]), 0), Math.Max(Convert.ToInt32(idicitonary["Minor"]), 0), Math.Max(Convert.ToInt32(idicitonary["Build"]), 0), Math.Max(Convert.ToInt32(idicitonary["Revision"]), 0));
            }

            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
    }
}
