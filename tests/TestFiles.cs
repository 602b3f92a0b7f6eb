/*
 * Builds paths under the data folder beside the test binaries, loads every schema there into a new
 * dictionary, and serves as an ILog that keeps each message so tests can assert on them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LORVIVIO.Base.Logging;
using LORVIVIO.Metadata.Model.Definitions;

namespace MetadataTools.Tests
{
    /// <summary>
    /// The test data files, and a log that keeps what it is told.
    /// </summary>
    internal sealed class TestFiles : ILog
    {
        public List<string> Warnings { get; } = new List<string>();

        public List<string> Errors { get; } = new List<string>();

        /// <summary>
        /// The parts are joined below AppContext.BaseDirectory/data, so the data files must be
        /// copied to the output folder.
        /// </summary>
        public static string Path(params string[] parts)
        {
            return System.IO.Path.Combine(AppContext.BaseDirectory, "data", System.IO.Path.Combine(parts));
        }

        /// <summary>
        /// Every call reads the files again and returns a dictionary of its own.
        /// </summary>
        public static DefinitionDictionary LoadDefinitions()
        {
            DefinitionDictionary dictionary = new DefinitionDictionary();
            foreach (string file in Directory.GetFiles(Path("Definitions"), "*.psc"))
            {
                dictionary.LoadFile(file);
            }

            return dictionary;
        }

        /// <summary>
        /// Only the message text is kept; args are discarded.
        /// </summary>
        public void Error(string message, params object[] args)
        {
            Errors.Add(message);
        }

        public void Warning(string message, params object[] args)
        {
            Warnings.Add(message);
        }
    }
}
