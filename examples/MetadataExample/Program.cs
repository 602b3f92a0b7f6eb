/*
 * An example for the library: loads a definitions folder and a metadata file with its parents,
 * validates it, prints its values and writes its own values back out.
 *
 *   dotnet run --project examples/MetadataExample -- DEFINITIONS_FOLDER METADATA_FILE OUTPUT_FILE
 */
using System;
using System.IO;
using System.Xml;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions;
using LORVIVIO.Metadata.Model.Inheritance;
using LORVIVIO.Metadata.Model.Tunables;

namespace MetadataExample
{
    /// <summary>
    /// Opens a Parent value as a file beside the file that names it.
    /// </summary>
    internal sealed class FileResolver : ParentStreamResolver
    {
        /// <summary>
        /// Folder of the metadata file; Parent values are resolved relative to it.
        /// </summary>
        private readonly string _folder;

        public FileResolver(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// Path.Combine joins the folder and the Parent value, so "base.xml" opens beside the file
        /// that names it, while a rooted value replaces the folder.
        /// </summary>
        public override XmlReader ResolveString(string value)
        {
            return XmlReader.Create(Path.Combine(_folder, value));
        }
    } // MetadataExample.FileResolver {Class}

    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("Usage: MetadataExample DEFINITIONS_FOLDER METADATA_FILE OUTPUT_FILE");
                return 1;
            }

            ConsoleLog log = new ConsoleLog();
            DefinitionDictionary definitions = new DefinitionDictionary();
            // Every .psc file under the folder, subfolders included, is loaded before the
            // dictionary is validated.
            foreach (string file in Directory.GetFiles(args[0], "*.psc", SearchOption.AllDirectories))
            {
                definitions.LoadFile(file);
            }

            definitions.Validate(log, true);

            MetadataInheritanceHierarchy hierarchy;
            // The full path is taken first so that a bare name such as "meta.xml" yields the
            // current directory rather than an empty folder.
            string folder = Path.GetDirectoryName(Path.GetFullPath(args[1]));
            using (XmlReader reader = XmlReader.Create(args[1]))
            {
                // Moves past the declaration and whitespace so the reader stands on the root
                // element.
                reader.MoveToContent();
                hierarchy = new MetadataInheritanceHierarchy(reader, new FileResolver(folder), null, definitions, log);
            }

            TunableStructure structure = hierarchy.Leaf;
            Console.WriteLine("{0} layer(s); values ('*' = own value, otherwise default or inherited):", hierarchy.Layers.Count);
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
            foreach (ITunable tunable in structure.Tunables)
            {
                // Validation is recursive, so errors of nested tunables are logged under the
                // top-level member's name.
                foreach (IValidationError error in tunable.Validate(true).GetErrorsIncludingChildren())
                {
                    log.Error("{0}: {1}", tunable.Member.Name, error.Message);
                }

                using (StringWriter text = new StringWriter())
                {
                    using (XmlWriter writer = XmlWriter.Create(text, settings))
                    {
                        // Tunable serialisation writes into an element the caller has started, so
                        // the start and end are written here.
                        writer.WriteStartElement(tunable.Member.MetadataName);
                        // Passing true writes default-valued children too, so the printed text
                        // shows the full value.
                        tunable.Serialise(writer, true);
                        writer.WriteEndElement();
                    }

                    Console.WriteLine("{0} {1}", tunable.HasDefaultValue ? " " : "*", text);
                }
            }

            using (XmlWriter writer = XmlWriter.Create(args[2], settings))
            {
                writer.WriteStartElement(structure.Definition.MetadataName);
                // Passing false asks for only the file's own values, leaving default or inherited
                // ones out.
                structure.Serialise(writer, false);
                writer.WriteEndElement();
            }

            Console.WriteLine("Wrote {0}.", args[2]);
            // Exits with 1 when anything was logged as an error, including the validation errors
            // above.
            return log.HasErrors ? 1 : 0;
        }
    } // MetadataExample.Program {Class}
} // MetadataExample {Namespace}
