/*
 * Checks a DefinitionDictionary loaded from every .psc schema under data/Definitions: lookups by
 * name, file and scope, creating and removing definitions, conversions that see schema constants
 * and enumeration bounds, enumeration values, and validation of a file with mistakes. Each test
 * loads its own dictionary through TestFiles.LoadDefinitions, so changes made in one test never
 * reach another.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions;
using LORVIVIO.Metadata.Model.Definitions.Members;
using Xunit;

namespace MetadataTools.Tests
{
    public class DefinitionTests
    {
        [Fact]
        public void LoadsSchemaFilesAndLooksDefinitionsUp()
        {
            DefinitionDictionary dictionary = TestFiles.LoadDefinitions();
            string demo = TestFiles.Path("Definitions", "demo.psc");

            // The leading "::" still finds Demo::Physics; the next test looks it up without it.
            IStructure physics = dictionary.GetStructure("::Demo::Physics");
            Assert.Equal("Physics", physics.ShortDataType);
            // Member keys come back in schema order, Mass before Gravity.
            Assert.Equal(new[] { "Mass", "Gravity" }, physics.GetMemberInformation().Keys);
            Assert.Equal("eWeather", dictionary.GetEnumeration("eWeather").DataType);
            Assert.Equal("8", dictionary.GetConstant("MAX_SLOTS").Value);
            Assert.True(dictionary.ContainsStructure("Other::Marker"));
            Assert.True(dictionary.ContainsEnumeration("Demo::eFlags"));
            Assert.False(dictionary.ContainsConstant("MIN_SLOTS"));
            // demo.psc holds two structures, two enumerations and one constant; the other schema
            // files supply the rest.
            Assert.Equal(2, dictionary.GetStructuresFromFile(demo).Count);
            Assert.Equal(2, dictionary.GetEnumerationsFromFile(demo).Count);
            Assert.Single(dictionary.GetConstantsFromFile(demo));
            Assert.Equal("Other::Marker", dictionary.GetStructuresFromScope("Other").Single().DataType);
            // A null scope selects definitions declared outside any namespace, here only eWeather.
            Assert.Equal("eWeather", dictionary.GetEnumerationsFromScope(null).Single().DataType);
            Assert.Equal(new[] { "Demo", "Other" }, dictionary.GetNamespaces().OrderBy(n => n));
            // Loading a path that does not exist throws instead of returning quietly.
            Assert.Throws<FileNotFoundException>(() => dictionary.LoadFile(TestFiles.Path("Definitions", "missing.psc")));
        }

        [Fact]
        public void LookUpsFollowCreatedRemovedAndClearedDefinitions()
        {
            DefinitionDictionary dictionary = TestFiles.LoadDefinitions();
            IStructure physics = dictionary.GetStructure("Demo::Physics");

            // Created definitions are registered at once, so lookups return the very same
            // instances.
            IStructure created = dictionary.CreateAndAddStructure("Demo::Created");
            IEnumeration createdEnum = dictionary.CreateAndAddEnumeration("eCreated");
            // LIMIT is kept as expression text and evaluated on conversion: MAX_SLOTS*2 = 8*2 =
            // 16.
            dictionary.CreateAndAddConstant("LIMIT", "MAX_SLOTS*2");
            Assert.Same(created, dictionary.GetStructure("Demo::Created"));
            Assert.Same(createdEnum, dictionary.GetEnumeration("eCreated"));
            Assert.Equal(16, dictionary.To<int>("LIMIT", 0));

            dictionary.RemoveStructure(physics);
            dictionary.RemoveEnumeration(dictionary.GetEnumeration("eWeather"));
            dictionary.RemoveConstant(dictionary.GetConstant("LIMIT"));
            Assert.Null(dictionary.GetStructure("Demo::Physics"));
            Assert.Null(dictionary.GetEnumeration("eWeather"));
            // Removing eWeather also drops its derived name eWeather_NUM_ENUMS from conversions,
            // and removing LIMIT drops that constant.
            Assert.False(dictionary.TryTo<int>("eWeather_NUM_ENUMS", 0).Success);
            Assert.False(dictionary.TryTo<int>("LIMIT", 0).Success);

            // Clear drops loaded and created definitions alike; reloading demo.psc builds new
            // instances, so the old physics reference is no longer the one found, while Structures
            // and the lookup agree on the new one.
            dictionary.Clear();
            Assert.Null(dictionary.GetStructure("Demo::Created"));
            Assert.Empty(dictionary.Structures);
            dictionary.LoadFile(TestFiles.Path("Definitions", "demo.psc"));
            Assert.NotSame(physics, dictionary.GetStructure("Demo::Physics"));
            Assert.Same(dictionary.Structures.First(), dictionary.GetStructure("Demo::Physics"));
        }

        [Fact]
        public void ConversionsSeeSchemaConstantsAndEnumerationBounds()
        {
            DefinitionDictionary dictionary = TestFiles.LoadDefinitions();

            // MAX_SLOTS is 8, so 8*100 = 800.
            Assert.Equal(800, dictionary.To<int>("MAX_SLOTS*100", 0));
            // eWeather's bounds follow from its values 0, 5 and 6: three constants, minimum 0,
            // maximum 6.
            Assert.Equal(3, dictionary.To<int>("eWeather_NUM_ENUMS", 0));
            Assert.Equal(0L, dictionary.To<long>("eWeather_MIN_VALUE", -1L));
            Assert.Equal(6.0f, dictionary.To<float>("eWeather_MAX_VALUE", 0f));
            Assert.True(dictionary.Validate<int>("MAX_SLOTS+1", false));
            // A count of 2 splits "MAX_SLOTS, 3" into 8.0 and 3.0.
            Assert.Equal(new[] { 8.0, 3.0 }, dictionary.TryTo<double>("MAX_SLOTS, 3", 2, 0.0).Value);
        }

        [Fact]
        public void EnumerationValuesComeFromTheirGenerator()
        {
            DefinitionDictionary dictionary = TestFiles.LoadDefinitions();

            // The values are 0, 5 and 6 as the generator assigns them, not the positions 0, 1 and
            // 2.
            Assert.Equal(new long[] { 0, 5, 6 }, dictionary.GetEnumeration("eWeather").EnumConstants.Select(c => c.Value));
            Assert.Equal(0xCA2E9442L, dictionary.GetEnumeration("Other::eHashed").EnumConstants.Single().Value);
        }

        [Fact]
        public void ValidateReportsDuplicatesAndUnknownGenerators()
        {
            DefinitionDictionary dictionary = TestFiles.LoadDefinitions();
            // The schema set on its own validates with no errors anywhere in the tree.
            Assert.Empty(dictionary.Validate(true).GetErrorsIncludingChildren());

            // The load runs on a worker with a 30-second limit, so a load that never finishes
            // fails the test instead of hanging the run.
            Assert.True(Task.Run(() => dictionary.LoadFile(TestFiles.Path("Invalid", "mistakes.psc"))).Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal("FIRST", dictionary.GetEnumeration("eDocumented").EnumConstants.Single().Name);
            ValidationResult result = dictionary.Validate(true);
            Assert.Single(result.Errors);
            Assert.Equal(5, result.Errors[0].Location.Line);
            Assert.Contains(result.GetErrorsIncludingChildren(), e => e.Location.Line == 8);

            TestFiles log = new TestFiles();
            dictionary.Validate(log, true);
            Assert.Contains(log.Errors, e => e.StartsWith("Duplicate struct") && e.EndsWith("mistakes.psc(5,4)"));

            // Note has an unrecognised member kind; Serialise writes back its name attribute and
            // child elements inside the element named by XmlNodeName.
            UnknownMember hint = (UnknownMember)dictionary.GetStructure("Demo::Hinted").GetMemberInformation()["Note"].Member;
            StringBuilder builder = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(builder, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement(hint.XmlNodeName);
                hint.Serialise(writer);
                writer.WriteEndElement();
            }

            Assert.Equal("<hint name=\"Note\"><first /><second /></hint>", builder.ToString());
        }
    }
}
