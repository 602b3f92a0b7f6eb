/*
 * Stand-in for the maker's LORVIVIO.Base library, which can't be had: a try-result value, a
 * console application base that parses long command line options, and a file size that prints
 * itself. Only the members that the project calls are here. See README.md.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LORVIVIO.Base.Logging;

namespace LORVIVIO.Base
{
    /// <summary>
    /// The result of an attempted operation: the value together with whether it succeeded.
    /// </summary>
    public struct TryResult<T>
    {
        #region Fields
        private readonly T _value;
        private readonly bool _success;
        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Initialises a new instance of the <see cref="TryResult{T}"/> struct.
        /// </summary>
        public TryResult(T value, bool success)
        {
            _value = value;
            _success = success;
        }
        #endregion // Constructor

        #region Properties
        /// <summary>
        /// Gets the value; the fallback when the operation failed.
        /// </summary>
        public T Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Gets a value indicating whether the operation succeeded.
        /// </summary>
        public bool Success
        {
            get { return _success; }
        }
        #endregion // Properties
    } // LORVIVIO.Base.TryResult{T} {Struct}

    /// <summary>
    /// Describes a long command line option.
    /// </summary>
    public static class LongOption
    {
        /// <summary>
        /// Whether an option takes a value.
        /// </summary>
        public enum ArgType
        {
            /// <summary>
            /// The option must be followed by a value.
            /// </summary>
            Required,
        }
    } // LORVIVIO.Base.LongOption {Class}

    /// <summary>
    /// The options given on the command line, by name.
    /// </summary>
    public sealed class CommandLineOptions
    {
        #region Fields
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        #endregion // Fields

        #region Properties
        /// <summary>
        /// Gets the value given for the named option; null when it wasn't given.
        /// </summary>
        public object this[string name]
        {
            get
            {
                string value;
                return _values.TryGetValue(name, out value) ? value : null;
            }
            internal set { _values[name] = (string)value; }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Determines whether the named option was given.
        /// </summary>
        public bool HasOption(string name)
        {
            return _values.ContainsKey(name);
        }
        #endregion // Methods
    } // LORVIVIO.Base.CommandLineOptions {Class}

    /// <summary>
    /// The base for a console program: registers and parses long options, then runs.
    /// </summary>
    public abstract class RsConsoleApplication
    {
        #region Fields
        private readonly List<Tuple<string, LongOption.ArgType, string>> _arguments =
            new List<Tuple<string, LongOption.ArgType, string>>();
        private readonly CommandLineOptions _options = new CommandLineOptions();
        private readonly ConsoleLog _log = new ConsoleLog();
        #endregion // Fields

        #region Properties
        /// <summary>
        /// Gets the options parsed from the command line.
        /// </summary>
        public CommandLineOptions CommandLineOptions
        {
            get { return _options; }
        }

        /// <summary>
        /// Gets the program's log.
        /// </summary>
        public ConsoleLog Log
        {
            get { return _log; }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Registers a long option with its description.
        /// </summary>
        public void RegisterCommandlineArg(string name, LongOption.ArgType type, string description)
        {
            _arguments.Add(Tuple.Create(name, type, description));
        }

        /// <summary>
        /// Parses the process's command line, starts the program and runs it.
        /// </summary>
        /// <returns>
        /// The exit code of <see cref="ConsoleMain"/>; 1 when startup fails.
        /// </returns>
        public int Run()
        {
            string[] args = Environment.GetCommandLineArgs().Skip(1).ToArray();
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                if (!arg.StartsWith("--", StringComparison.Ordinal))
                {
                    _log.Error("Unexpected command line argument: {0}.", arg);
                    ShowUsage();
                    return 1;
                }

                string name = arg.Substring(2);
                string value = null;
                int equals = name.IndexOf('=');
                if (equals != -1)
                {
                    value = name.Substring(equals + 1);
                    name = name.Substring(0, equals);
                }
                else if (i + 1 < args.Length)
                {
                    value = args[++i];
                }

                if (!_arguments.Any(a => a.Item1 == name) || value == null)
                {
                    _log.Error("Unknown option or missing value: --{0}.", name);
                    ShowUsage();
                    return 1;
                }

                _options[name] = value;
            }

            if (!OnConsoleStartup())
            {
                return 1;
            }

            return ConsoleMain();
        }

        /// <summary>
        /// Prints each registered option with its description.
        /// </summary>
        public void ShowUsage()
        {
            Console.Error.WriteLine("Usage:");
            foreach (Tuple<string, LongOption.ArgType, string> argument in _arguments)
            {
                Console.Error.WriteLine("  --{0} <value>  {1}", argument.Item1, argument.Item3);
            }
        }

        /// <summary>
        /// Called once the command line is parsed; false stops the program.
        /// </summary>
        protected abstract bool OnConsoleStartup();

        /// <summary>
        /// The program's body; returns its exit code.
        /// </summary>
        protected abstract int ConsoleMain();
        #endregion // Methods
    } // LORVIVIO.Base.RsConsoleApplication {Class}

    /// <summary>
    /// A number of bytes that prints itself in the largest fitting unit.
    /// </summary>
    public struct FileSize
    {
        #region Fields
        private readonly long _bytes;
        #endregion // Fields

        #region Constructor
        private FileSize(long bytes)
        {
            _bytes = bytes;
        }
        #endregion // Constructor

        #region Methods
        /// <summary>
        /// Converts a number of bytes to a file size.
        /// </summary>
        public static explicit operator FileSize(long bytes)
        {
            return new FileSize(bytes);
        }

        /// <summary>
        /// Returns the size in bytes, KB or MB.
        /// </summary>
        public override string ToString()
        {
            if (_bytes < 1024)
            {
                return String.Format(CultureInfo.InvariantCulture, "{0} bytes", _bytes);
            }

            if (_bytes < 1024 * 1024)
            {
                return String.Format(CultureInfo.InvariantCulture, "{0:0.##} KB", _bytes / 1024.0);
            }

            return String.Format(CultureInfo.InvariantCulture, "{0:0.##} MB", _bytes / (1024.0 * 1024.0));
        }
        #endregion // Methods
    } // LORVIVIO.Base.FileSize {Struct}
} // LORVIVIO.Base {Namespace}
