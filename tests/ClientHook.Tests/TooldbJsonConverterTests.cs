/*
 * Checks TooldbJsonConverter in both directions. ImportJson turns tool JSON into mills and reports
 * problems into the shared errors list. ImportTooldb writes a library as reduced JSON that
 * ImportJson can read back. Import rewrites the same tools.json in the test's folder on each call,
 * and errors collects entries across every call in one test.
 */
using Cnc.Tool.Interop;
using JsonToolImport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace ClientHook.Tests
{
    public class TooldbJsonConverterTests
    {
        private readonly string folder = TestFiles.NewFolder();
        private readonly List<string> errors = new List<string>();
        private readonly TooldbJsonConverter converter;

        public TooldbJsonConverterTests()
        {
            converter = new TooldbJsonConverter(TestFiles.StartLogger(folder));
        }

        private List<TlToolMill> Import(params string[] tools)
        {
            return converter.ImportJson(TestFiles.WriteJson(folder, "tools.json", tools), errors);
        }

        [Fact]
        public void ImportJson_GivesToolsWithTheirTypeAndReportsBrokenDefinitions()
        {
            // F1 is given length 10 and flute 20; it is still returned, but the only error names
            // it.
            List<TlToolMill> tools = Import(TestFiles.Tool("E1", MCToolType.EndMill), TestFiles.Tool("F1", MCToolType.FormMill, length: 10, flute: 20));

            Assert.Equal(new[] { "E1", "F1" }, tools.Select(t => t.MfgToolCode));
            Assert.Equal(new List<MCToolType> { MCToolType.EndMill, MCToolType.FormMill }, tools.Select(t => t.GetMCToolType()));
            // E1 passes no diameter and reads back as 10.
            Assert.Equal(10, tools[0].OverallDiameter);
            Assert.Contains("F1", Assert.Single(errors));
        }

        [Fact]
        public void ImportJson_RenamesDuplicateAndMissingCodes()
        {
            // A repeated code gets a (1) suffix, and empty codes become unspecified 1 and
            // unspecified 2, in order.
            Assert.Equal(new[] { "A", "A(1)" }, Import(TestFiles.Tool("A", MCToolType.EndMill), TestFiles.Tool("A", MCToolType.EndMill)).Select(t => t.MfgToolCode));
            Assert.Equal(new[] { "unspecified 1", "unspecified 2" }, Import(TestFiles.Tool("", MCToolType.EndMill), TestFiles.Tool("", MCToolType.EndMill)).Select(t => t.MfgToolCode));
        }

        [Fact]
        public void ImportJson_RefusesTypesOutsideTheToolLibrary()
        {
            // Replaces the tool's type name with System.IO.FileInfo; ImportJson must throw a
            // JsonSerializationException instead of creating that type.
            string tool = TestFiles.Tool("A", MCToolType.EndMill).Replace("Cnc.Tool.Interop.TlToolMill, Mastercam", "System.IO.FileInfo, mscorlib");

            Assert.Throws<JsonSerializationException>(() => Import(tool));
        }

        [Fact]
        public void ImportTooldb_GivesEssentialJsonThatImportJsonReadsBack()
        {
            string tooldb = Path.Combine(folder, "tools.tooldb");
            // Builds a library with an end mill and a FormMill clone that differs only in code and
            // type, then closes it before the converter reads the file.
            ToolLibrarySystem library = TestFiles.OpenLibrary(tooldb);
            TlToolMill endMill = new TlToolMill { MfgToolCode = "E1", GeometryFile = "e1", OverallDiameter = 8, OverallLength = 60, FluteLength = 20, Manufacturer = new TlManufacturer { Name = "Sandvik" } };
            TlToolMill formMill = endMill.Clone();
            formMill.MfgToolCode = "F1";
            formMill.SetMCToolType(MCToolType.FormMill);
            library.Add(new List<TlObject> { endMill, formMill });
            library.CloseLibrary();

            string json = converter.ImportTooldb(tooldb);

            JObject root = JObject.Parse(json);
            // The root keeps only the $values array.
            Assert.Equal(new[] { "$values" }, root.Properties().Select(p => p.Name));
            JObject first = (JObject)root["$values"][0];
            Assert.Equal((int)MCToolType.EndMill, (int)first["MCToolType"]);
            // $id, GeometryFile and StoredProfile are left out, Manufacturer has no $type, and
            // MCToolType is written as its number.
            Assert.All(new[] { "$id", "GeometryFile", "StoredProfile" }, name => Assert.Null(first[name]));
            Assert.Null(first["Manufacturer"]["$type"]);
            string jsonFile = Path.Combine(folder, "tools.json");
            File.WriteAllText(jsonFile, json);
            // Reading the output back gives both codes and types, the sizes and the manufacturer,
            // with no errors.
            List<TlToolMill> tools = converter.ImportJson(jsonFile, errors);
            Assert.Equal(new[] { "E1", "F1" }, tools.Select(t => t.MfgToolCode));
            Assert.Equal(new List<MCToolType> { MCToolType.EndMill, MCToolType.FormMill }, tools.Select(t => t.GetMCToolType()));
            Assert.All(tools, t => Assert.Equal((8.0, 60.0, 20.0, "Sandvik"), (t.OverallDiameter, t.OverallLength, t.FluteLength, t.Manufacturer.Name)));
            Assert.Empty(errors);
        }
    }
}
