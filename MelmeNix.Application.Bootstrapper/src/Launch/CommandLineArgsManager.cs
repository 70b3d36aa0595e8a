/*
 * Turns start-up arguments into one CommandLineArgs object and can write such an object back as a
 * command line. ParseStandardCommandLineArgs must run first: it splits every argument into switch
 * name and value, applies it, and puts any argument that is no switch or that its switch rejects
 * into InvalidArguments. ParseProjectFile then takes the project file from those invalid arguments
 * only. IgnoreParsingProjectFile and SetEditingProjectTemplate let callers change the result
 * between these steps. BuildCommandLine writes switches that the parser accepts again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Runtime;

namespace MelmeNix.Application.WindowsManagement.Service.Launch
{
    /// <summary>
    /// Parses the standard start-up switches into CommandLineArgs and keeps every argument it does
    /// not know as invalid. A switch starts with '-' or '/' and carries its value after '=':
    /// -Role=&lt;role&gt; -PW=&lt;password&gt; -NoSplash -New -Import=&lt;xml file&gt; -FromOldProcess
    /// -EditTemplate -WindowState=&lt;state&gt; -Left=&lt;x&gt; -Top=&lt;y&gt; -Width=&lt;w&gt; -Height=&lt;h&gt;
    /// -Help (or -?) and -StartTime=&lt;time&gt;. An argument without a switch that names an existing file
    /// is the project to open. The bootstrapper hands Instance to the composition.
    /// </summary>
    public sealed class CommandLineArgsManager : ICommandLineArgsManager, ICommandLineParsingCustomizable
    {
        private const string RoleSwitch = "Role";
        private const string PasswordSwitch = "PW";
        private const string NoSplashSwitch = "NoSplash";
        private const string NewSwitch = "New";
        private const string ImportSwitch = "Import";
        private const string FromOldProcessSwitch = "FromOldProcess";
        private const string EditTemplateSwitch = "EditTemplate";
        private const string WindowStateSwitch = "WindowState";
        private const string LeftSwitch = "Left";
        private const string TopSwitch = "Top";
        private const string WidthSwitch = "Width";
        private const string HeightSwitch = "Height";

        /// <summary>
        /// Created once with the class; the public constructor still allows other instances, each
        /// with its own arguments and invalid list.
        /// </summary>
        private static readonly CommandLineArgsManager TheInstance = new CommandLineArgsManager();

        /// <summary>
        /// Set only by IgnoreParsingProjectFile and never reset, so from then on ParseProjectFile
        /// returns at once.
        /// </summary>
        private bool _isParsingProjectFileIgnored;

        public CommandLineArgsManager()
        {
            // Without -Role the user starts as administrator, whose login the login service offers.
            this.CommandLineArgs = new CommandLineArgs { IsShowSplashScreen = true, IsUserRoleValid = true, UserRole = UserRoleEnum.Administrator };
            this.InvalidArguments = new List<string>();
        }

        public static CommandLineArgsManager Instance
        {
            get { return TheInstance; }
        }

        /// <summary>
        /// SetCommandLineArgs can replace this object, and the parse methods write into whichever
        /// object is current when they are called.
        /// </summary>
        public CommandLineArgs CommandLineArgs { get; private set; }

        /// <summary>
        /// Keeps each rejected argument exactly as given, switch prefix included, in input order
        /// and with duplicates.
        /// </summary>
        public List<string> InvalidArguments { get; private set; }

        public void SetCommandLineArgs(CommandLineArgs args)
        {
            this.CommandLineArgs = args;
        }

        /// <summary>
        /// Parses the standard switches; an unknown switch or an argument that isn't one is added
        /// to InvalidArguments (ParseProjectFile takes the project file out of them again).
        /// </summary>
        public void ParseStandardCommandLineArgs(IEnumerable<string> arguments)
        {
            if (arguments == null)
            {
                throw new InvalidCommandLineArgumentsException("No command line arguments.");
            }

            // Switches change the existing object, so the constructor's defaults survive and a
            // repeated switch overwrites the earlier one, e.g. -Left=10 -Left=20 leaves 20.
            var args = this.CommandLineArgs;
            foreach (var argument in arguments)
            {
                string name;
                string value;
                // A rejected switch may already have changed args before it returned false, e.g.
                // -NoSplash=x turns the splash off and is still listed as invalid.
                if (!TrySplitSwitch(argument, out name, out value) || !this.TryApplySwitch(args, name, value))
                {
                    this.InvalidArguments.Add(argument);
                }
            }
        }

        /// <summary>
        /// Takes the first argument that is no switch and names an existing file as the project to
        /// open, unless a plug-in asked to ignore it.
        /// </summary>
        public void ParseProjectFile(IEnumerable<string> arguments)
        {
            if (this._isParsingProjectFileIgnored || arguments == null)
            {
                return;
            }

            // Contains compares the exact text, so only arguments that no switch accepted qualify;
            // File.Exists is false for a directory, so a folder argument stays invalid.
            var projectFile = arguments.FirstOrDefault(argument => this.InvalidArguments.Contains(argument) && File.Exists(argument));
            if (projectFile != null)
            {
                this.CommandLineArgs.ProjectFileToBeOpened = projectFile;
                // Remove takes out only the first equal entry, so a file given twice stays in the
                // list once.
                this.InvalidArguments.Remove(projectFile);
            }
        }

        public void IgnoreParsingProjectFile()
        {
            this._isParsingProjectFileIgnored = true;
        }

        public void SetEditingProjectTemplate()
        {
            this.CommandLineArgs.IsEditingProjectTemplate = true;
        }

        /// <summary>
        /// Writes the arguments back as the switches ParseStandardCommandLineArgs reads.
        /// </summary>
        public string BuildCommandLine(CommandLineArgs commandLineArgs)
        {
            // The window state, position and size are always written, even at their default
            // values; the other switches appear only when set.
            var arguments = new List<string>();
            if (!string.IsNullOrEmpty(commandLineArgs.ProjectFileToBeOpened))
            {
                arguments.Add(Quote(commandLineArgs.ProjectFileToBeOpened));
            }

            if (!commandLineArgs.IsShowSplashScreen)
            {
                arguments.Add("-" + NoSplashSwitch);
            }

            if (commandLineArgs.New)
            {
                arguments.Add("-" + NewSwitch);
            }

            if (!string.IsNullOrEmpty(commandLineArgs.XmlFileToBeImported))
            {
                // The whole -Import=path token is quoted when it holds a space, so it still
                // arrives as a single argument.
                arguments.Add(Quote("-" + ImportSwitch + "=" + commandLineArgs.XmlFileToBeImported));
            }

            // None writes no role switch; the parser would take -Role=None as an invalid role.
            if (commandLineArgs.UserRole != UserRoleEnum.None)
            {
                arguments.Add(this.ConvertToCommandLine(commandLineArgs.UserRole));
            }

            if (!string.IsNullOrEmpty(commandLineArgs.Password))
            {
                arguments.Add(Quote("-" + PasswordSwitch + "=" + commandLineArgs.Password));
            }

            if (commandLineArgs.IsFromOldProcess)
            {
                arguments.Add("-" + FromOldProcessSwitch);
            }

            if (commandLineArgs.IsEditingProjectTemplate)
            {
                arguments.Add("-" + EditTemplateSwitch);
            }

            // The enum's name is written, e.g. -WindowState=Maximized, which the parser's
            // Enum.TryParse reads back.
            arguments.Add("-" + WindowStateSwitch + "=" + commandLineArgs.WindowState);
            arguments.Add(FormatNumber(LeftSwitch, commandLineArgs.WindowStartupLeft));
            arguments.Add(FormatNumber(TopSwitch, commandLineArgs.WindowStartupTop));
            arguments.Add(FormatNumber(WidthSwitch, commandLineArgs.WindowSize.Width));
            arguments.Add(FormatNumber(HeightSwitch, commandLineArgs.WindowSize.Height));
            return string.Join(" ", arguments);
        }

        /// <summary>
        /// Enum.ToString gives the member name, e.g. -Role=Administrator; an undefined value prints
        /// as digits, which the parser refuses.
        /// </summary>
        public string ConvertToCommandLine(UserRoleEnum userRole)
        {
            return "-" + RoleSwitch + "=" + userRole;
        }

        private bool TryApplySwitch(CommandLineArgs args, string name, string value)
        {
            double number;
            // Names match regardless of case, so -nosplash and /NOSPLASH act alike. The result
            // reports whether the value fits the switch: flag switches need no '=' and valued
            // switches need one.
            switch (name.ToUpperInvariant())
            {
                case "ROLE":
                    UserRoleEnum role = UserRoleEnum.None;
                    args.UserRoleText = value;
                    // All-digit text is refused because Enum.TryParse also accepts numbers, e.g.
                    // -Role=3. A bare -Role gives a null value, marks the role invalid, still
                    // returns true and falls back to Administrator.
                    args.IsUserRoleValid = !string.IsNullOrEmpty(value) && !value.All(char.IsDigit)
                                           && Enum.TryParse(value, true, out role) && role != UserRoleEnum.None;
                    // An unknown role text still asks for a login: the login service reports it
                    // and offers the dialog.
                    args.UserRole = args.IsUserRoleValid ? role : UserRoleEnum.Administrator;
                    return true;
                case "PW":
                    args.Password = value;
                    // A bare -PW stores null and is rejected, while -PW= stores an empty string
                    // and is accepted.
                    return value != null;
                case "NOSPLASH":
                    args.IsShowSplashScreen = false;
                    return value == null;
                case "NEW":
                    args.New = true;
                    return value == null;
                case "IMPORT":
                    args.XmlFileToBeImported = value;
                    return !string.IsNullOrEmpty(value);
                case "FROMOLDPROCESS":
                    args.IsFromOldProcess = true;
                    return value == null;
                case "EDITTEMPLATE":
                    args.IsEditingProjectTemplate = true;
                    return value == null;
                case "WINDOWSTATE":
                    WindowState windowState;
                    // Digits are refused for the same reason as for the role, so -WindowState=2 is
                    // rejected.
                    if (value == null || value.All(char.IsDigit) || !Enum.TryParse(value, true, out windowState))
                    {
                        return false;
                    }

                    args.WindowState = windowState;
                    return true;
                case "LEFT":
                    // Left and Top take any number, including negative ones; NumberStyles.Float
                    // also takes exponents, e.g. 1e3 gives 1000.
                    if (!TryParseNumber(value, out number))
                    {
                        return false;
                    }

                    args.WindowStartupLeft = number;
                    return true;
                case "TOP":
                    if (!TryParseNumber(value, out number))
                    {
                        return false;
                    }

                    args.WindowStartupTop = number;
                    return true;
                case "WIDTH":
                    // Zero is allowed and only a negative size is refused.
                    if (!TryParseNumber(value, out number) || number < 0)
                    {
                        return false;
                    }

                    // Each size switch keeps the other dimension, so -Width and -Height may come
                    // in either order.
                    args.WindowSize = new Size(number, args.WindowSize.Height);
                    return true;
                case "HEIGHT":
                    if (!TryParseNumber(value, out number) || number < 0)
                    {
                        return false;
                    }

                    args.WindowSize = new Size(args.WindowSize.Width, number);
                    return true;
                case "HELP":
                case "?":
                    args.ShowHelp = true;
                    return value == null;
                case "STARTTIME":
                    // Read by the launcher itself when it logs the start-up time.
                    return value != null;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Splits "-Name=value" or "/Name" into its name and value (null when there is no '=').
        /// </summary>
        private static bool TrySplitSwitch(string argument, out string name, out string value)
        {
            name = null;
            value = null;
            // A length below 2 rules out a bare '-' or '/'.
            if (string.IsNullOrEmpty(argument) || argument.Length < 2 || (argument[0] != '-' && argument[0] != '/'))
            {
                return false;
            }

            // Only the first '=' splits, so -PW=a=b gives the value a=b, and -=x gives an empty
            // name, which is rejected.
            var separatorIndex = argument.IndexOf('=');
            if (separatorIndex < 0)
            {
                name = argument.Substring(1);
            }
            else
            {
                name = argument.Substring(1, separatorIndex - 1);
                value = argument.Substring(separatorIndex + 1);
            }

            return name.Length > 0;
        }

        private static bool TryParseNumber(string value, out double number)
        {
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        private static string FormatNumber(string name, double number)
        {
            // The "R" format with the invariant culture writes a '.' separator in every culture
            // and a value that parses back to the same double, e.g. 1280.5 gives -Width=1280.5.
            return "-" + name + "=" + number.ToString("R", CultureInfo.InvariantCulture);
        }

        private static string Quote(string argument)
        {
            // Only a space causes quotes, e.g. C:\My Projects\a.prj is written as "C:\My
            // Projects\a.prj".
            return argument.Contains(" ") ? "\"" + argument + "\"" : argument;
        }
    }
}
