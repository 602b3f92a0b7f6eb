/*
 * Checks the tunable tree built from metadata XML against the test schemas: reading every member
 * kind, default trees, write-and-read round trips, comparison by value, editing with change
 * notification and validation, inheritance from parent files, and editing arrays and maps. Each
 * test instance loads its own dictionary; Read, ReadFile and Write move between XML text and a
 * TunableStructure, and FileResolver points parent references at data/Metadata.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using LORVIVIO.Metadata.Model.Definitions;
using LORVIVIO.Metadata.Model.Inheritance;
using LORVIVIO.Metadata.Model.Tunables;
using Xunit;

namespace MetadataTools.Tests
{
    public class TunableTests
    {
        private readonly DefinitionDictionary _dictionary = TestFiles.LoadDefinitions();

        /// <summary>
        /// MoveToContent puts the reader on the root element, past any declaration or whitespace,
        /// before the tree reads it; a fresh log is used when none is given.
        /// </summary>
        private TunableStructure Read(string xml, TestFiles log = null)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                reader.MoveToContent();
                return new TunableStructure(reader, null, _dictionary, log ?? new TestFiles());
            }
        }

        private TunableStructure ReadFile(string name, TestFiles log = null)
        {
            return Read(File.ReadAllText(TestFiles.Path("Metadata", name)), log);
        }

        /// <summary>
        /// The root element is named by the definition's MetadataName and Serialise fills it; the
        /// round-trip theory runs with and without indentation to show whitespace does not change
        /// what is read back.
        /// </summary>
        private static string Write(TunableStructure structure, bool indent)
        {
            StringBuilder builder = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings { Indent = indent, OmitXmlDeclaration = true };
            using (XmlWriter writer = XmlWriter.Create(builder, settings))
            {
                writer.WriteStartElement(structure.Definition.MetadataName);
                structure.Serialise(writer, false);
                writer.WriteEndElement();
            }

            return builder.ToString();
        }

        /// <summary>
        /// Resolves a parent reference as a file name under data/Metadata, which is how child.meta
        /// and loop.meta name their parents.
        /// </summary>
        private sealed class FileResolver : ParentStreamResolver
        {
            public override XmlReader ResolveString(string value)
            {
                return XmlReader.Create(TestFiles.Path("Metadata", value));
            }
        }

        [Fact]
        public void ReadsEveryMemberKindFromAMetadataFile()
        {
            TestFiles log = new TestFiles();
            TunableStructure structure = ReadFile("everything.meta", log);

            // All 33 members are read from the file and none is left at its default; reading logs
            // exactly one warning.
            Assert.Equal(33, structure.Tunables.Count);
            Assert.All(structure.Tunables, t => Assert.False(t.HasDefaultValue, t.Member.Name));
            Assert.Single(log.Warnings);
            Assert.True(((BoolVectorTunable)structure["Mask"]).Z);
            Assert.Equal(-5, ((CharTunable)structure["Letter"]).Value);
            Assert.Equal(80, ((Signed32Tunable)structure["Signed32"]).Value);
            Assert.Equal(31, ((Unsigned8Tunable)structure["Byte"]).Value);
            // The value is above long.MaxValue, so it has to be read as a full unsigned 64-bit
            // number.
            Assert.Equal(18000000000000000000UL, ((Unsigned64Tunable)structure["QuadWord"]).Value);
            Assert.Equal(-12L, ((PtrDiffTunable)structure["Offset"]).Value);
            Assert.Equal(0.5f, ((ScalarVTunable)structure["Scalar"]).Value);
            Assert.Equal("RAIN", ((EnumTunable)structure["Weather"]).Value);
            Assert.Equal(new[] { "FLAG_A", "FLAG_C" }, ((BitsetTunable)structure["Flags"]).Items.Where(i => i.IsChecked).Select(i => i.Name));
            Assert.Equal(4f, ((Vec4VTunable)structure["Velocity4"]).Z - 3f);
            Assert.Equal(2f, ((Matrix34Tunable)structure["Transform34"]).ZW);
            Assert.Equal(2f, ((Mat44VTunable)structure["TransformV44"]).WW);
            Assert.Equal("base.meta", ((StringTunable)structure["Parent"]).Value);
            StructTunable physics = (StructTunable)structure["Physics"];
            Assert.Equal(12, ((Signed32Tunable)physics.Tunables[0]).Value);
            Assert.Equal(-9.8f, ((Vector3Tunable)physics.Tunables[1]).Y);
            Assert.Equal(2, ((ArrayTunable)structure["Levels"]).ItemCount);
            MapTunable lookup = (MapTunable)structure["Lookup"];
            // Keys keep the order of the file.
            Assert.Equal(new[] { "alpha", "beta" }, lookup.Keys);
            Assert.Equal(10, ((Signed32Tunable)((StructTunable)lookup["beta"]).Tunables[0]).Value);
            Assert.Equal(3, ((Signed32Tunable)((PointerTunable)structure["Owned"]).Tunables[0]).Value);
        }

        [Fact]
        public void BuildsADefaultTreeAndFillsMissingMembers()
        {
            // Built from a definition with no XML, every member holds its default, and Weather
            // defaults to SUNNY.
            TunableStructure structure = new TunableStructure(_dictionary.GetStructure("Demo::Config"), null);
            Assert.All(structure.Tunables, t => Assert.True(t.HasDefaultValue));
            Assert.Equal("SUNNY", ((EnumTunable)structure["Weather"]).Value);

            // Only Weather is in the XML, so Physics is filled from defaults with Mass 10 and
            // stays marked as default, while Weather does not.
            TunableStructure read = Read("<Demo__Config><Weather>SNOW</Weather></Demo__Config>");
            Assert.Equal(10, ((Signed32Tunable)((StructTunable)read["Physics"]).Tunables[0]).Value);
            Assert.True(read["Physics"].HasDefaultValue);
            Assert.False(read["Weather"].HasDefaultValue);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WritesATreeThatReadsBackEqual(bool indent)
        {
            TunableStructure structure = ReadFile("everything.meta");

            TunableStructure reread = Read(Write(structure, indent));

            Assert.True(reread.EqualByValue(structure));
            // Comparing member by member, with the member name as the message, names the member
            // that fails to round-trip.
            Assert.All(structure.Tunables, t => Assert.True(t.EqualByValue(reread[t.Member.MetadataName]), t.Member.Name));
        }

        [Fact]
        public void ComparesTreesByValue()
        {
            TunableStructure first = ReadFile("everything.meta");
            TunableStructure second = ReadFile("everything.meta");
            // Two reads of the same file compare equal.
            Assert.True(first["Transform44"].EqualByValue(second["Transform44"]));

            ((Vector3Tunable)((StructTunable)second["Physics"]).Tunables[1]).Y = 1f;
            // A change deep inside Physics makes both the root and Physics unequal, while the
            // unrelated Lookup stays equal until one of its entries is removed.
            Assert.False(first.EqualByValue(second));
            Assert.False(first["Physics"].EqualByValue(second["Physics"]));
            Assert.True(first["Lookup"].EqualByValue(second["Lookup"]));
            ((MapTunable)second["Lookup"]).RemoveItemAt(0);
            Assert.False(first["Lookup"].EqualByValue(second["Lookup"]));
        }

        [Fact]
        public void EditsValidatesAndResetsValues()
        {
            TunableStructure structure = new TunableStructure(_dictionary.GetStructure("Demo::Config"), null);
            Signed32Tunable signed = (Signed32Tunable)structure["Signed32"];
            System.Collections.Generic.List<string> changed = new System.Collections.Generic.List<string>();
            signed.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // The test expects 101 to fail validation with exactly one error; resetting brings
            // back 0 and default status.
            signed.Value = 101;

            Assert.Contains("Value", changed);
            Assert.False(signed.HasDefaultValue);
            Assert.Single(signed.Validate(true).Errors);
            signed.ResetValueToDefault();
            Assert.Equal(0, signed.Value);
            Assert.True(signed.HasDefaultValue);
            Assert.Empty(signed.Validate(true).Errors);
        }

        [Fact]
        public void InheritsUnsetValuesFromParentFiles()
        {
            MetadataInheritanceHierarchy hierarchy;
            using (XmlReader reader = XmlReader.Create(TestFiles.Path("Metadata", "child.meta")))
            {
                reader.MoveToContent();
                // Layers[0] is the parent file and Leaf is child.meta, giving two layers in all.
                hierarchy = new MetadataInheritanceHierarchy(reader, new FileResolver(), null, _dictionary, new TestFiles());
            }

            TunableStructure parent = hierarchy.Layers[0];
            TunableStructure child = hierarchy.Leaf;
            Signed32Tunable inherited = (Signed32Tunable)child["Signed32"];
            Signed32Tunable mass = (Signed32Tunable)((StructTunable)child["Physics"]).Tunables[0];
            Assert.Equal(2, hierarchy.Layers.Count);
            // Signed32 is unset in the child, so it shows the parent's 40 and still counts as
            // default; Weather is set in the child and does not.
            Assert.Equal(40, inherited.Value);
            Assert.True(inherited.HasDefaultValue);
            Assert.Equal(20, mass.Value);
            Assert.Equal("RAIN", ((EnumTunable)child["Weather"]).Value);
            Assert.False(child["Weather"].HasDefaultValue);
            Assert.Equal(9, ((Unsigned8Tunable)((ArrayTunable)child["Levels"]).Tunables[0]).Value);

            ((Signed32Tunable)parent["Signed32"]).Value = 41;
            ((Signed32Tunable)((StructTunable)parent["Physics"]).Tunables[0]).Value = 21;
            ((ArrayTunable)parent["Levels"]).AddNewItem();

            // Edits to the parent reach unset child values at once, array length included: Levels
            // grows from 1 to 2.
            Assert.Equal(41, inherited.Value);
            Assert.Equal(21, mass.Value);
            Assert.Equal(2, ((ArrayTunable)child["Levels"]).ItemCount);
            // Once the child sets its own value, parent changes stop reaching it until
            // ResetValueToDefault returns it to the parent's current 42.
            inherited.Value = 5;
            ((Signed32Tunable)parent["Signed32"]).Value = 42;
            Assert.Equal(5, inherited.Value);
            inherited.ResetValueToDefault();
            Assert.Equal(42, inherited.Value);

            // loop.meta leads round a cycle of parents; the worker with a 30-second limit fails
            // the test instead of hanging, and the finished hierarchy holds two layers.
            Assert.True(Task.Run(() =>
            {
                using (XmlReader reader = XmlReader.Create(TestFiles.Path("Metadata", "loop.meta")))
                {
                    reader.MoveToContent();
                    hierarchy = new MetadataInheritanceHierarchy(reader, new FileResolver(), null, _dictionary, new TestFiles());
                }
            }).Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal(2, hierarchy.Layers.Count);
        }

        [Fact]
        public void EditsArraysAndMapsAsDynamicParents()
        {
            TunableStructure structure = ReadFile("everything.meta");
            IDynamicTunableParent levels = (ArrayTunable)structure["Levels"];

            // Levels starts as 1, 2. Add gives [1,2,added], insert at 0 gives
            // [inserted,1,2,added], and the read insert at 1 gives [inserted,7,1,2,added], five
            // items with added at index 4.
            ITunable added = levels.AddNewItem();
            ITunable inserted = levels.InsertNewItem(0);
            ITunable read;
            using (XmlReader reader = XmlReader.Create(new StringReader("<Item value=\"7\"/>")))
            {
                reader.MoveToContent();
                read = levels.InsertNewItem(1, reader, new TestFiles());
            }

            Assert.Equal(5, levels.ItemCount);
            Assert.Equal(7, ((Unsigned8Tunable)read).Value);
            Assert.Equal(4, levels.IndexOf(added));
            Assert.Same(levels, added.Parent);
            // Moving index 4 to 0 gives [added,inserted,7,1,2]; removing inserted and then index 0
            // leaves 7, 1, 2.
            levels.MoveItem(4, 0);
            Assert.Equal(0, levels.IndexOf(added));
            levels.RemoveItem(inserted);
            levels.RemoveItemAt(0);
            Assert.Equal(new byte[] { 7, 1, 2 }, levels.Tunables.Select(t => ((Unsigned8Tunable)t).Value));

            MapTunable lookup = (MapTunable)structure["Lookup"];
            // A new entry gets a generated key appended after the existing ones; the map indexer
            // returns the key for an item and the item for a key.
            ITunable entry = lookup.AddNewItem();
            Assert.Equal(new[] { "alpha", "beta", lookup[entry] }, lookup.Keys);
            Assert.Same(entry, lookup[lookup[entry]]);
            lookup.RemoveItem(lookup["alpha"]);
            // A key that is no longer present yields null instead of throwing.
            Assert.Null(lookup["alpha"]);
            Assert.Equal(2, lookup.ItemCount);
        }
    }
}
