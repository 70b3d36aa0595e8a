/*
 * Reads embedded manifest resources from the assembly that defines ResourceBundle. The lookup
 * first tries the name prefixed with that assembly's simple name, then the bare name, and throws
 * InvalidOperationException if both miss. The string variant reads the whole stream.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using MelmeNix.Application.Resources;

namespace MelmeNix.Application.Infrastructure.Utility
{
    /// <summary>
    /// ResourceBundle Reader
    /// </summary>
    public static class EmbeddedResourceReader
    {
        private const string ExMsgFailedToReadResource = "Failed to read the embed resource {0} !";

        #region Public Members

        /// <summary>
        /// Get ResourceBundle result
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>
        /// ResourceBundle.
        /// </returns>
        public static Stream GetEmbeddedResource(string fileName)
        {
            Throws.IfNullOrEmpty(fileName, "fileName");

            Assembly assembly = Assembly.GetAssembly(typeof(ResourceBundle));
            string name = assembly.GetName().Name;
            // For an assembly named A and fileName "Icons.Logo.png", this first asks for
            // "A.Icons.Logo.png".
            Stream stream = assembly.GetManifestResourceStream(name + "." + fileName);
            if (stream == null)
            {
                // The fallback lets callers pass an already fully qualified resource name.
                stream = assembly.GetManifestResourceStream(fileName);
                if (stream == null)
                {
                    throw new InvalidOperationException(
                        string.Format(CultureInfo.CurrentCulture, ExMsgFailedToReadResource, fileName));
                }
            }

            return stream;
        }

        /// <summary>
        /// Get ResourceBundle result
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>
        /// ResourceBundle.
        /// </returns>
        public static string GetEmbeddedResourceAsString(string fileName)
        {
            // Disposing the reader also closes the resource stream, and a missing resource throws
            // before any reading starts.
            using (StreamReader reader = new StreamReader(GetEmbeddedResource(fileName)))
            {
                return reader.ReadToEnd();
            }
        }

        #endregion Public Members
    }
}
