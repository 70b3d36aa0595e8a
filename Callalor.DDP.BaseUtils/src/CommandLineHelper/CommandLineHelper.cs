namespace Callalor.DDP.BaseUtils.CommandLineHelper
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Gives access to the arguments the process was started with,
    /// e.g. "-Performance=comment", "/DeleteResourcesCacheFile" or "--configxml:'file.xml'".
    /// </summary>
    public class CommandLineHelper
    {
        /// <summary>Determines the instance built from the process command line.</summary>
        private static CommandLineHelper _instance;

        /// <summary>Determines the lock for creating the instance.</summary>
        private static readonly object _syncRoot = new object();

        /// <summary>Determines the arguments by name; a name without value holds an empty string.</summary>
        private readonly Dictionary<string, string> _arguments = new Dictionary<string, string>();

        /// <summary>
        /// Constructor which parses the given arguments.
        /// </summary>
        /// <param name="arguments">The command line arguments, without the program name.</param>
        public CommandLineHelper(string[] arguments)
        {
            try
            {
                this.Parse(arguments);
            }
            catch (Exception exception)
            {
                throw new CommandLineArgumentsException(exception);
            }
        }

        /// <summary>
        /// Returns the helper for the command line of the current process.
        /// </summary>
        /// <returns>The command line helper.</returns>
        public static CommandLineHelper GetInstance()
        {
            lock (_syncRoot)
            {
                if (_instance == null)
                {
                    string[] commandLine = Environment.GetCommandLineArgs();
                    string[] arguments = new string[Math.Max(commandLine.Length - 1, 0)];
                    Array.Copy(commandLine, 1, arguments, 0, arguments.Length);
                    _instance = new CommandLineHelper(arguments);
                }
                return _instance;
            }
        }

        /// <summary>
        /// Tells whether the argument was given.
        /// </summary>
        /// <param name="name">The argument name.</param>
        /// <param name="ignoreCase">True to compare the name without case.</param>
        /// <returns>True if the argument was given.</returns>
        public bool ContainsCommandArg(string name, bool ignoreCase)
        {
            return this.FindName(name, ignoreCase) != null;
        }

        /// <summary>
        /// Returns the value of an argument.
        /// </summary>
        /// <param name="name">The argument name.</param>
        /// <param name="ignoreCase">True to compare the name without case.</param>
        /// <returns>The value, an empty string for an argument without value, or null if the argument was not given.</returns>
        public string GetCommandArg(string name, bool ignoreCase)
        {
            string key = this.FindName(name, ignoreCase);
            return (key == null) ? null : _arguments[key];
        }

        /// <summary>
        /// Finds the given name among the argument names.
        /// </summary>
        /// <param name="name">The argument name.</param>
        /// <param name="ignoreCase">True to compare the name without case.</param>
        /// <returns>The argument name as given on the command line, or null.</returns>
        private string FindName(string name, bool ignoreCase)
        {
            foreach (string key in _arguments.Keys)
            {
                if (string.Compare(key, name, ignoreCase) == 0)
                {
                    return key;
                }
            }
            return null;
        }

        /// <summary>
        /// Splits the arguments into names and values. An argument without leading
        /// separator is the value of the name before it.
        /// </summary>
        /// <param name="arguments">The command line arguments.</param>
        private void Parse(string[] arguments)
        {
            SplitterRegEx splitter = new SplitterRegEx();
            RemoverRegEx remover = new RemoverRegEx();
            string waitingName = null;

            foreach (string argument in arguments)
            {
                string[] parts = splitter.Split(argument, 3);
                if (parts.Length == 1 || parts[0].Length != 0)
                {
                    // a value: it belongs to the name before it
                    if (waitingName != null)
                    {
                        _arguments[waitingName] = remover.Replace(argument, "$1");
                        waitingName = null;
                    }
                }
                else if (parts.Length == 2)
                {
                    // a name without value
                    waitingName = parts[1];
                    _arguments[waitingName] = string.Empty;
                }
                else
                {
                    // a name with its value
                    _arguments[parts[1]] = remover.Replace(parts[2], "$1");
                    waitingName = null;
                }
            }
        }
    }
}
