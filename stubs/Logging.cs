/*
 * Stand-in for the maker's LORVIVIO.Base.Logging library, which can't be had: the log interface
 * that the model writes to, and the console log of RsConsoleApplication. See README.md.
 */
using System;
using System.Globalization;

namespace LORVIVIO.Base.Logging
{
    /// <summary>
    /// A log that takes formatted warnings and errors.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// Logs an error.
        /// </summary>
        void Error(string message, params object[] args);

        /// <summary>
        /// Logs a warning.
        /// </summary>
        void Warning(string message, params object[] args);
    } // LORVIVIO.Base.Logging.ILog {Interface}

    /// <summary>
    /// A log that writes messages to standard output, and warnings and errors to standard error.
    /// </summary>
    public sealed class ConsoleLog : ILog
    {
        #region Properties
        /// <summary>
        /// Gets a value indicating whether an error has been logged.
        /// </summary>
        public bool HasErrors { get; private set; }

        /// <summary>
        /// Gets a value indicating whether a warning has been logged.
        /// </summary>
        public bool HasWarnings { get; private set; }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Logs a message.
        /// </summary>
        public void Message(string message, params object[] args)
        {
            Console.Out.WriteLine(Format(message, args));
        }

        /// <summary>
        /// Logs a warning.
        /// </summary>
        public void Warning(string message, params object[] args)
        {
            HasWarnings = true;
            Console.Error.WriteLine("Warning: " + Format(message, args));
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        public void Error(string message, params object[] args)
        {
            HasErrors = true;
            Console.Error.WriteLine("Error: " + Format(message, args));
        }

        /// <summary>
        /// Logs an error for an exception, with the exception's message.
        /// </summary>
        public void ToolException(Exception ex, string message, params object[] args)
        {
            Error(Format(message, args) + " " + ex.Message);
        }

        private static string Format(string message, object[] args)
        {
            return args.Length == 0 ? message : String.Format(CultureInfo.CurrentCulture, message, args);
        }
        #endregion // Methods
    } // LORVIVIO.Base.Logging.ConsoleLog {Class}
} // LORVIVIO.Base.Logging {Namespace}
