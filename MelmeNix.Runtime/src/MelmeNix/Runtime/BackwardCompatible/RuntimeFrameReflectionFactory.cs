using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace MelmeNix.Runtime.BackwardCompatible
{
    /// <summary>
    /// Creates the runtime frame, and other runtime objects, by the name of their class, from the
    /// assemblies loaded or from those of a directory below the application.
    /// </summary>
    public class RuntimeFrameReflectionFactory
    {
        private const string RuntimeFrameClassName = "MelmeNix.Runtime.RuntimeFrame";

        /// <summary>
        /// Creates the runtime frame with the frame's XML configuration.
        /// </summary>
        public IRuntimeFrame CreateRuntimeFrame (string xmlConfiguration)
        {
            return CreateRuntimeInstance<IRuntimeFrame> (string.Empty, RuntimeFrameClassName, xmlConfiguration);
        }

        /// <summary>
        /// Creates an instance of the class <paramref name="className"/>, searched first in the
        /// loaded assemblies, then in the assemblies of <paramref name="relativePath"/> below the
        /// application's directory.
        /// </summary>
        public static T CreateRuntimeInstance<T> (string relativePath, string className, params object [ ] arguments)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies ()
                .Select (assembly => assembly.GetType (className, false))
                .FirstOrDefault (candidate => candidate != null);

            if (type == null)
            {
                string directory = Path.Combine (AppDomain.CurrentDomain.BaseDirectory, (relativePath ?? string.Empty).Replace ('\\', Path.DirectorySeparatorChar));
                if (Directory.Exists (directory))
                {
                    foreach (string file in Directory.GetFiles (directory, "*.dll"))
                    {
                        try
                        {
                            type = Assembly.LoadFrom (file).GetType (className, false);
                        }
                        catch (BadImageFormatException)
                        {
                            continue;
                        }

                        if (type != null)
                        {
                            break;
                        }
                    }
                }
            }

            if (type == null)
            {
                throw new TypeLoadException ("The runtime class '" + className + "' was not found.");
            }

            return (T)Activator.CreateInstance (type, arguments);
        }
    }
}
