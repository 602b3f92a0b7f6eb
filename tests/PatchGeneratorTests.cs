/*
 * Runs the MetadataPatchGenerator tool as a separate dotnet process on copies of the data/Patch
 * files and checks its exit code, console text and the patch XML it writes. Each test instance
 * gets its own temporary folder; when no --patch_file is given, the patch lands beside the base
 * file as base.patch.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace MetadataTools.Tests
{
    public class PatchGeneratorTests
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("patch").FullName;

        /// <summary>
        /// Arguments are added one by one through ArgumentList, so paths containing spaces need no
        /// quoting; the returned text has stdout first and stderr after it, so assertions search
        /// both.
        /// </summary>
        private static int Run(out string output, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "MetadataPatchGenerator.dll"));
            foreach (string arg in args)
            {
                start.ArgumentList.Add(arg);
            }

            using (Process process = Process.Start(start))
            {
                string error = process.StandardError.ReadToEndAsync().Result;
                output = process.StandardOutput.ReadToEnd() + error;
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Copying into the per-test folder makes the tool write its output there rather than into
        /// the shared data folder.
        /// </summary>
        private string Copy(string name)
        {
            string path = Path.Combine(_folder, name);
            File.Copy(TestFiles.Path("Patch", name), path);
            return path;
        }

        [Fact]
        public void WritesOnePatchItemPerModification()
        {
            string output;
            // Both "--name value" and "--name=value" forms are used, and the tool must accept
            // either.
            int exitCode = Run(out output, "--base_file", Copy("base.meta"), "--modified_file=" + Copy("modified.meta"),
                "--definitions", TestFiles.Path("Definitions"));

            // Exit code 2 means a patch was written; the other test expects 0 for no differences
            // and 1 for the checked errors.
            Assert.Equal(2, exitCode);
            Assert.Contains("5 modifications detected.", output);
            XElement[] items = XDocument.Load(Path.Combine(_folder, "base.patch")).Root.Elements("Item").ToArray();
            // Five items: two PUTs on the root, an insert into Levels, a delete of key beta and an
            // insert of key gamma in Lookup.
            Assert.Equal(
                new[] { "PUT /", "PUT /", "POST /Levels?insert", "POST /Lookup?delete=beta", "POST /Lookup?insert=gamma" },
                items.Select(i => i.Attribute("verb").Value + " " + i.Attribute("uri").Value));
            Assert.Equal("<Signed32 value=\"2\" />", items[0].Elements().Single().ToString());
            Assert.Equal("13", items[1].Element("Physics").Element("Mass").Attribute("value").Value);
            Assert.Equal("4", items[2].Element("Item").Attribute("value").Value);
            // The delete item carries no content.
            Assert.Empty(items[3].Elements());
            Assert.Equal("3", items[4].Element("Item").Element("Mass").Attribute("value").Value);
            Assert.Contains("Added new item to /Levels at index 1.", output);
        }

        [Fact]
        public void ReportsItsCheckedMistakes()
        {
            string output;
            string basePath = Copy("base.meta");
            string definitions = TestFiles.Path("Definitions");

            // Without --modified_file the tool fails, and its usage text lists --patch_file among
            // the options.
            Assert.NotEqual(0, Run(out output, "--base_file", basePath, "--definitions", definitions));
            Assert.Contains("Missing required command line argument: modified_file.", output);
            Assert.Contains("--patch_file", output);

            // Comparing a file with itself exits with 0 and writes no patch, even when a patch
            // path is named.
            Assert.Equal(0, Run(out output, "--base_file", basePath, "--modified_file", basePath,
                "--definitions", definitions, "--patch_file", Path.Combine(_folder, "none.patch")));
            Assert.Contains("No differences", output);
            Assert.False(File.Exists(Path.Combine(_folder, "none.patch")));

            Assert.Equal(1, Run(out output, "--base_file", basePath, "--modified_file", Copy("other.meta"),
                "--definitions", definitions));
            Assert.Contains("Files are using different structure definitions.", output);

            // missing.meta is never copied, so loading the base fails with exit code 1.
            Assert.Equal(1, Run(out output, "--base_file", Path.Combine(_folder, "missing.meta"),
                "--modified_file", basePath, "--definitions", definitions));
            Assert.Contains("Unable to load base metadata file.", output);
        }
    }
}
