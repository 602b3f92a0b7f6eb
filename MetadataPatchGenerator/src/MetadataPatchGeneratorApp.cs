/*
 * Compares two metadata files that are loaded against one set of definition files, and writes
 * their differences as an XML patch. OnConsoleStartup resolves the paths into fields. ConsoleMain
 * then loads the definitions and both files, and walks the two trees side by side. The walk
 * collects changed leaf tunables, plus parent pairs whose child counts or map keys differ.
 * CreateModificationList turns these into modification objects, which are written to the patch
 * file in list order and followed by size statistics. Errors and warnings logged along the way
 * decide both the final outcome message and the exit code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using LORVIVIO.Base;
using LORVIVIO.Base.OS;
using LORVIVIO.Editor.Controls;
using LORVIVIO.Metadata.Model.Definitions;
using LORVIVIO.Metadata.Model.Tunables;

namespace MetadataPatchGenerator
{
    public class MetadataPatchGeneratorApp : RsConsoleApplication
    {
        #region Fields
        /// <summary>
        /// All four paths are set as full paths in OnConsoleStartup and only read afterwards by the
        /// loading, patch-writing and stats methods.
        /// </summary>
        private string _baseFile;
        private string _modifiedFile;
        private string _definitionRoot;
        private string _patchFile;
        #endregion // Fields

        #region Entry Point
        [STAThread]
        private static int Main(string[] args)
        {
            return new MetadataPatchGeneratorApp().Run();
        }
        #endregion // Entry Point

        #region Constructor(s)
        public MetadataPatchGeneratorApp()
            : base()
        {
            this.RegisterCommandlineArg(
                "base_file", LongOption.ArgType.Required,
                "File to use as a base file for the diff.");
            this.RegisterCommandlineArg(
                "modified_file", LongOption.ArgType.Required,
                "The modified meta file for which we require a diff.");
            this.RegisterCommandlineArg(
                "definitions", LongOption.ArgType.Required,
                "Directory containing the metadata definition files.");
            this.RegisterCommandlineArg(
                "patch_file", LongOption.ArgType.Required,
                "Full path to the patch file.");
        }
        #endregion // Constructor(s)

        #region Overrides
        protected override bool OnConsoleStartup()
        {
            // Each required option is checked in turn. The first missing one logs an error, prints
            // usage and returns false, so later options are not examined.
            if (!this.CommandLineOptions.HasOption("base_file"))
            {
                Log.Error("Missing required command line argument: base_file.");
                this.ShowUsage();
                return false;
            }

            // Path.GetFullPath resolves a relative argument against the current working directory,
            // so the logged and written paths are absolute.
            this._baseFile = Path.GetFullPath((String)this.CommandLineOptions["base_file"]);

            if (!this.CommandLineOptions.HasOption("modified_file"))
            {
                Log.Error("Missing required command line argument: modified_file.");
                this.ShowUsage();
                return false;
            }

            this._modifiedFile = Path.GetFullPath((String)this.CommandLineOptions["modified_file"]);

            if (!this.CommandLineOptions.HasOption("definitions"))
            {
                Log.Error("Missing required command line argument: definitions.");
                this.ShowUsage();
                return false;
            }

            this._definitionRoot = Path.GetFullPath((String)this.CommandLineOptions["definitions"]);

            if (this.CommandLineOptions.HasOption("patch_file"))
            {
                this._patchFile = Path.GetFullPath((String)this.CommandLineOptions["patch_file"]);
            }
            else
            {
                // Without patch_file, the patch sits beside the base file with its extension
                // swapped: for example, level.meta becomes level.patch.
                this._patchFile = Path.ChangeExtension(this._baseFile, ".patch");
            }

            return true;
        }

        protected override int ConsoleMain()
        {
            // Each load step has its own try block, so a failure names the stage that broke and
            // ends with exit code 1 before any comparison runs.
            IDefinitionDictionary definitions;
            try
            {
                definitions = this.LoadDefinitions();
            }
            catch (Exception ex)
            {
                Log.ToolException(ex, "Unable to load metadata definition files.");
                return (1);
            }
            Log.Message("Loaded metadata definition files from '{0}'.", this._definitionRoot);

            TunableStructure baseStructure;
            try
            {
                baseStructure = this.LoadMetaFile(this._baseFile, definitions);
            }
            catch (Exception ex)
            {
                Log.ToolException(ex, "Unable to load base metadata file.");
                return (1);
            }
            Log.Message("Loaded base metadata file '{0}'.", this._baseFile);

            TunableStructure modifiedStructure;
            try
            {
                modifiedStructure = this.LoadMetaFile(this._modifiedFile, definitions);
            }
            catch (Exception ex)
            {
                Log.ToolException(ex, "Unable to load modified metadata file.");
                return (1);
            }
            Log.Message("Loaded modified metadata file '{0}'.", this._modifiedFile);

            Log.Message("Generating modifications list.");
            IList<ITunable> modifiedTunables = new List<ITunable>();
            IList<Tuple<ITunableParent, ITunableParent>> modifiedTunableParents
                = new List<Tuple<ITunableParent, ITunableParent>>();
            // The two lists are filled in place by the recursive comparison. Leaf or whole-subtree
            // replacements go to modifiedTunables, and (base, modified) parent pairs with added or
            // removed children go to modifiedTunableParents.
            this.CompareTunableStructures(baseStructure, modifiedStructure, modifiedTunables, modifiedTunableParents);

            if (modifiedTunables.Any() || modifiedTunableParents.Any())
            {
                ITunableModification[] modifications = this.CreateModificationList(
                    modifiedTunables, modifiedTunableParents).ToArray();
                // The array is materialised once so the count, the log loop and CreatePatchFile
                // all see the same objects in the same order.
                Log.Message("{0} modifications detected.", modifications.Length);
                foreach (ITunableModification modification in modifications)
                {
                    Log.Message(modification.Description);
                }

                Log.Message("Creating patch file '{0}'.", this._patchFile);
                this.CreatePatchFile(modifications);
                Log.Message("Patch file successfully created.");

                // OutputStats runs before the outcome is chosen, so a patch larger than the
                // modified file counts as an error here and in the exit code.
                this.OutputStats();

                String outcome = "successfully";
                if (Log.HasErrors)
                {
                    outcome = "with errors";
                }
                else if (Log.HasWarnings)
                {
                    outcome = "with warnings";
                }

                Log.Message("Patch generation process completed {0}.", outcome);
            }
            else
            {
                Log.Message("No differences where detected between the two files.  No patch file will be generated.");
            }

            // Exit code is 0 for a clean run, 1 if any error was logged and 2 for warnings only.
            // Errors win over warnings.
            int result = 0;
            if (Log.HasErrors)
            {
                result = 1;
            }
            else if (Log.HasWarnings)
            {
                result = 2;
            }
            return result;
        }
        #endregion // Overrides

        #region Private Methods
        private IDefinitionDictionary LoadDefinitions()
        {
            IDefinitionDictionary definitions = new DefinitionDictionary();
            // A missing definitions directory does not throw here; it yields an empty dictionary,
            // and the files are then loaded against no definitions.
            if (Directory.Exists(this._definitionRoot))
            {
                // Every .psc file in the whole directory tree is loaded into the one dictionary.
                String[] files = Directory.GetFiles(this._definitionRoot, "*.psc", SearchOption.AllDirectories);
                foreach (String filepath in files)
                {
                    definitions.LoadFile(filepath);
                }
            }
            return definitions;
        }

        private TunableStructure LoadMetaFile(String filepath, IDefinitionDictionary definitions)
        {
            TunableStructure structure = null;
            using (XmlReader reader = XmlReader.Create(filepath))
            {
                // MoveToContent skips the XML declaration, comments and whitespace so the
                // structure constructor starts on the root element.
                reader.MoveToContent();
                structure = new TunableStructure(reader, null, definitions, Log);
            }
            return structure;
        }

        /// <summary>
        /// Compares two tunable structures and detects any modifications made.
        /// </summary>
        private void CompareTunableStructures(TunableStructure baseStructure, TunableStructure otherStructure,
            IList<ITunable> modifiedTunables, IList<Tuple<ITunableParent, ITunableParent>> modifiedTunableParents)
        {
            // Definitions are compared by object identity, which holds only because both files
            // were built from the one dictionary passed in ConsoleMain. On a mismatch an error is
            // logged and both lists stay empty, so the run reports no differences but exits with
            // code 1.
            if (!Object.ReferenceEquals(baseStructure.Definition, otherStructure.Definition))
            {
                Log.Error("Files are using different structure definitions. Unable to compare their contents.");
                return;
            }

            if (baseStructure.EqualByValue(otherStructure))
            {
                return;
            }

            this.CompareTunableParents(baseStructure, otherStructure, modifiedTunables, modifiedTunableParents);
        }

        /// <summary>
        /// Compares two tunable parents and detects any modifications made.
        /// </summary>
        private void CompareTunableParents(ITunableParent baseTunableParent, ITunableParent otherTunableParent,
            IList<ITunable> modifiedTunables, IList<Tuple<ITunableParent, ITunableParent>> modifiedTunableParents)
        {
            // Differing runtime types end the descent at this level: the modified side is recorded
            // as one whole replacement. If that side is not an ITunable, NotSupportedException is
            // thrown.
            if (baseTunableParent.GetType() != otherTunableParent.GetType())
            {
                // The tunables have the same name but are of different types, which can only mean that one is a stub
                // and the other isn't, in which case we want the whole tunable.
                ITunable tunable = otherTunableParent as ITunable;
                if (tunable == null)
                {
                    throw (new NotSupportedException());
                }

                modifiedTunables.Add(tunable);
                return;
            }

            // Map children are matched by key, not position. When either side has a key the other
            // lacks, the pair is recorded once so CreateModificationList can emit the removals and
            // additions.
            if (baseTunableParent is MapTunable)
            {
                MapTunable baseTunableMap = (MapTunable)baseTunableParent;
                MapTunable otherTunableMap = (MapTunable)otherTunableParent;

                // Figure out whether any new tunables have been added and if so deal with it
                // here rather than inside the foreach loop.
                if (baseTunableMap.Keys.Except(otherTunableMap.Keys).Any() ||
                    otherTunableMap.Keys.Except(baseTunableMap.Keys).Any())
                {
                    modifiedTunableParents.Add(new Tuple<ITunableParent, ITunableParent>(baseTunableParent, otherTunableParent));
                }

                // Just go through the other tunable map as it should be the same length
                foreach (String itemKey in otherTunableMap.Keys)
                {
                    ITunable baseTunable = baseTunableMap[itemKey];
                    ITunable otherTunable = otherTunableMap[itemKey];

                    // Keys found only in the modified map are skipped here; their insertion comes
                    // from the pair recorded above.
                    if (baseTunable != null)
                    {
                        // Simple case, the key already existed. Compare as normal
                        this.CompareTunable(baseTunable, otherTunable, modifiedTunables, modifiedTunableParents);
                    }
                }
            }
            else
            {
                // Non-map parents are matched by index. A count difference records the pair, and
                // only the shared prefix is compared. For example, 3 base children against 5
                // modified compares indices 0 to 2, and indices 3 and 4 later become array
                // inserts.
                if (baseTunableParent.Tunables.Count != otherTunableParent.Tunables.Count)
                {
                    modifiedTunableParents.Add(new Tuple<ITunableParent, ITunableParent>(baseTunableParent, otherTunableParent));
                }

                int count = Math.Min(baseTunableParent.Tunables.Count, otherTunableParent.Tunables.Count);
                for (int i = 0; i < count; i++)
                {
                    ITunable baseChildTunable = baseTunableParent.Tunables[i];
                    ITunable otherChildTunable = otherTunableParent.Tunables[i];

                    this.CompareTunable(baseChildTunable, otherChildTunable, modifiedTunables, modifiedTunableParents);
                }
            }
        }

        private void CompareTunable(ITunable baseTunable, ITunable otherTunable,
            IList<ITunable> modifiedTunables, IList<Tuple<ITunableParent, ITunableParent>> modifiedTunableParents)
        {
            // A value-equal subtree is pruned at once. Otherwise the walk descends while both
            // sides are parents, and anything else is replaced whole with the modified tunable.
            if (baseTunable.EqualByValue(otherTunable))
            {
                return;
            }

            if (baseTunable is ITunableParent && otherTunable is ITunableParent)
            {
                this.CompareTunableParents((ITunableParent)baseTunable, (ITunableParent)otherTunable,
                    modifiedTunables, modifiedTunableParents);
            }
            else
            {
                // We just want to replace the full tunable.
                modifiedTunables.Add(otherTunable);
            }
        }

        private IEnumerable<ITunableModification> CreateModificationList(
            IEnumerable<ITunable> modifiedTunables, IEnumerable<Tuple<ITunableParent, ITunableParent>> modifiedTunableParents)
        {
            IList<ITunableModification> modifications = new List<ITunableModification>();

            // 1: Combine modifications of the same parent into one.
            var groupedTunableModifications = modifiedTunables.GroupBy(item => item.Parent as ITunable);
            // Changed tunables are grouped by parent so one PUT covers all siblings. For example,
            // changed members a and b under S become a single ItemModification for S holding both.
            // A parent that is not an ITunable gives a null key, which ItemModification writes at
            // the root URI.
            foreach (var group in groupedTunableModifications)
            {
                modifications.Add(new ItemModification(group.Key, group.ToArray()));
            }

            // 2: Convert all added items into add item modifications.
            foreach (var pair in modifiedTunableParents)
            {
                ITunableParent baseTunable = pair.Item1;
                ITunableParent otherTunable = pair.Item2;

                // For maps, each base-only key produces a warning and a delete, and each
                // modified-only key produces an insert carrying the new child. The continue skips
                // the count-based handling below.
                if (baseTunable is MapTunable)
                {
                    MapTunable baseMapTunable = (MapTunable)baseTunable;
                    MapTunable otherMapTunable = (MapTunable)otherTunable;

                    // First handle all removed items
                    IEnumerable<string> removedItemKeys = baseMapTunable.Keys.Except(otherMapTunable.Keys);
                    foreach (String removedItemKey in removedItemKeys)
                    {
                        Log.Warning("Map tunable '{0}' has had child tunable with key '{1}' removed.",
                            TunableUtils.GetTunableUri(otherMapTunable), removedItemKey);
                        modifications.Add(new MapItemRemovedModification(baseMapTunable, removedItemKey));
                    }

                    // Now the added items!
                    IEnumerable<string> addedItemKeys = otherMapTunable.Keys.Except(baseMapTunable.Keys);
                    foreach (String addedItemKey in addedItemKeys)
                    {
                        ITunable newMapItem = otherMapTunable[addedItemKey];
                        modifications.Add(new MapItemAddedModification(
                            baseMapTunable, newMapItem, addedItemKey));
                    }
                    continue; // Carry onto next one
                }

                int beforeCount = baseTunable.Tunables.Count;
                int afterCount = otherTunable.Tunables.Count;
                // A shrunk child list is only logged as an error and produces no modification,
                // which drives the exit code to 1.
                if (beforeCount > afterCount)
                {
                    Log.Error("Number of child tunables for '{0}' decreased from {1} to {2}.  This is not supported!",
                        TunableUtils.GetTunableUri(pair.Item1 as ITunable), beforeCount, afterCount);
                }
                else if (pair.Item1 is ArrayTunable)
                {
                    Log.Warning(
                        "The '{0}' array has been modified.  If the patch file contains a large number of modifications this might be because an item was added to the middle of an array.",
                        TunableUtils.GetTunableUri(pair.Item1 as ITunable));

                    // If the array has been extended we need to do an insert for each of the new items.
                    for (int i = beforeCount; i < afterCount; i++)
                    {
                        modifications.Add(new ArrayItemAddedModification((baseTunable as ITunable), otherTunable.Tunables[i]));
                    }
                    continue; // Carry onto next one
                }
                else
                {
                    Log.Error("");
                }
            }

            // The order is grouped value changes first, then map removals and additions and array
            // inserts, in the order the parent pairs were found.
            return modifications;
        }

        private void CreatePatchFile(IEnumerable<ITunableModification> modifications)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "\t";

            // The layout is a Patch root with one Item per modification, carrying verb and uri
            // attributes. Each modification writes its own body inside its Item.
            using (XmlWriter writer = XmlWriter.Create(this._patchFile, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("Patch");

                foreach (ITunableModification modification in modifications)
                {
                    writer.WriteStartElement("Item");
                    writer.WriteAttributeString("verb", modification.HttpVerb);
                    writer.WriteAttributeString("uri", modification.TunableUri);

                    modification.Serialise(writer);

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        #region Stats
        private void OutputStats()
        {
            FileInfo originalFileInfo = new FileInfo(this._baseFile);
            FileInfo modifiedFileInfo = new FileInfo(this._modifiedFile);
            FileInfo patchFileInfo = new FileInfo(this._patchFile);

            Log.Message("Patch File Stats:");
            Log.Message("Base File Size:     {0}", (FileSize)originalFileInfo.Length);
            Log.Message("Modified File Size: {0}", (FileSize)modifiedFileInfo.Length);
            Log.Message("Patch File Size:    {0}", (FileSize)patchFileInfo.Length);
            // The sizes are divided as doubles, so a zero-length file gives an infinite or
            // undefined percentage instead of an exception. For example, a 30 KB patch of a 120 KB
            // base prints 25.00 %.
            Log.Message("% of Base File:     {0:P}", (patchFileInfo.Length / (double)originalFileInfo.Length));
            Log.Message("% of Modified File: {0:P}", (patchFileInfo.Length / (double)modifiedFileInfo.Length));

            // With a 100 KB modified file, a patch over 100 KB is an error, one over 75 KB is a
            // warning, and anything smaller passes silently.
            if (patchFileInfo.Length > modifiedFileInfo.Length)
            {
                Log.Error("Patch file is larger than the modified file.");
            }
            else if (patchFileInfo.Length > (modifiedFileInfo.Length * 0.75))
            {
                Log.Warning("Patch file size is within 75% of the modified file.");
            }
        }
        #endregion // Stats
        #endregion // Private Methods
    } // MetadataPatchGeneratorApp
} // MetadataPatchGenerator
