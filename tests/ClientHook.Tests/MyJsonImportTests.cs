/*
 * Imports tool JSON through MyJsonImport into one tooldb per test, then reads the library back.
 * The tests check numbering, manufacturer mapping, holders and assemblies built from
 * MastercamAssembly XML, and custom profiles from anticollision files. Import passes one JSON file
 * and optional assemblies, and on failure shows the result's Error. NewImport starts a new logger
 * in the same folder on each call, so several imports can write to one library.
 */
using Cnc.Tool.Interop;
using CSMastercamAssembly;
using NETHookTest.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static CSMastercamAssembly.MastercamAssembly;

namespace ClientHook.Tests
{
    public class MyJsonImportTests
    {
        private readonly string folder = TestFiles.NewFolder();
        private readonly string tooldb;

        public MyJsonImportTests()
        {
            // tooldb depends on folder, so it is set here, after the field initializer has run.
            tooldb = Path.Combine(folder, "tools.tooldb");
        }

        private void Import(MyJsonImport import, string jsonFile, List<MastercamAssembly> assemblies = null)
        {
            Result result = import.ImportJson(new List<string> { jsonFile }, assemblies);
            Assert.True(result.IsSuccess, result.Error);
        }

        private MyJsonImport NewImport()
        {
            return new MyJsonImport(TestFiles.StartLogger(folder), null, tooldb);
        }

        [Fact]
        public void ImportJson_NumbersToolsAfterExistingOnesAndMapsManufacturers()
        {
            // Two separate imports go into one library; the second continues numbering at 2 and 3
            // after the existing tool.
            Import(NewImport(), TestFiles.WriteJson(folder, "first.json", TestFiles.Tool("A", MCToolType.EndMill)));
            Import(NewImport(), TestFiles.WriteJson(folder, "second.json", TestFiles.Tool("B", MCToolType.EndMill, manufacturer: "SA"), TestFiles.Tool("C", MCToolType.EndMill, manufacturer: "XYZ")));

            List<TlToolMill> tools = TestFiles.OpenLibrary(tooldb).Objects.OfType<TlToolMill>().ToList();
            Assert.Equal(new[] { 1, 2, 3 }, tools.Select(t => t.ToolNumber));
            // The short name SA maps to Sandvik with a fixed ID; the unknown XYZ keeps its name
            // and also gets a fixed ID.
            Assert.Equal(("Sandvik", Guid.Parse("{FB695C0E-B8EC-4701-AE8F-0A34B4FC31B5}")), (tools[1].Manufacturer.Name, tools[1].Manufacturer.GetID()));
            Assert.Equal(("XYZ", Guid.Parse("{24994aab-6159-4ace-81c7-bff739339a1a}")), (tools[2].Manufacturer.Name, tools[2].Manufacturer.GetID()));
        }

        [Fact]
        public void ImportJson_BuildsHoldersAndAssembliesOfTheXml()
        {
            // BOM entries with JSON true find this tool by its name, Mill 10, not by its code, T1.
            string jsonFile = TestFiles.WriteJson(folder, "tools.json", TestFiles.Tool("T1", MCToolType.EndMill, name: "Mill 10"));
            // Segments of 30, 50 and 40, and one of 60.
            TestFiles.WriteDxf(Path.Combine(folder, "h1.stp"), new[] { 10.0, 0, 10, 30 }, new[] { 15.0, 30, 15, 80 }, new[] { 20.0, 80, 20, 120 });
            TestFiles.WriteDxf(Path.Combine(folder, "h2.stp"), new[] { 5.0, 0, 5, 60 });
            MastercamAssembly xml = new MastercamAssembly();
            // Connection types arrive as strings: the lowercase er still becomes
            // LowerConnectionType.ER, and SA becomes Sandvik.
            xml.Holders.Add(new MastercamHolder { HolderName = "H1", ManufacturerName = "SA", UpperConnectionType = "HSK", LowerConnectionType = "er", StepFile = "h1.stp" });
            xml.Holders.Add(new MastercamHolder { HolderName = "H2", ManufacturerName = "NK", StepFile = "h2.stp" });
            xml.Assemblies.Add(new MCAssembly { AssemblyName = "Single", BOM = new List<MCBOM>
            {
                new MCBOM { Position = 1, Name = "H1", ManufacturerName = "SA", Projection = 80, RemoveLength = 30 },
                new MCBOM { Position = 2, JSON = true, Name = "Mill 10", ManufacturerName = "SA", Projection = 25 }
            } });
            xml.Assemblies.Add(new MCAssembly { AssemblyName = "Stack", BOM = new List<MCBOM>
            {
                new MCBOM { Position = 1, Name = "H1", ManufacturerName = "SA", Projection = 100 },
                new MCBOM { Position = 2, Name = "H2", ManufacturerName = "NK", OverallLength = 60, Projection = 45 },
                new MCBOM { Position = 3, JSON = true, Name = "Mill 10", ManufacturerName = "SA" }
            } });

            Import(NewImport(), jsonFile, new List<MastercamAssembly> { xml });

            IReadOnlyList<TlObject> objects = TestFiles.OpenLibrary(tooldb).Objects;
            TlToolMill tool = objects.OfType<TlToolMill>().Single();
            TlHolder holder = objects.OfType<TlHolder>().First();
            Assert.Equal(("H1", UpperConnectionType.HSK, LowerConnectionType.ER, "Sandvik"), (holder.Name, holder.UpperConnectionType, holder.LowerConnectionType, holder.Manufacturer.Name));
            TlAssembly single = objects.OfType<TlAssembly>().First();
            // The tool number 2 comes from the Position of the JSON entry, and the projection 25
            // comes from that entry too.
            Assert.Equal(("Single", 2, "T1", 25.0), (single.Name, single.ToolNumber, single.MainTool.MfgToolCode, single.ToolProjection));
            // The assembly holds its own copy of the tool, with an ID different from the library
            // tool's.
            Assert.NotEqual(tool.GetID(), single.MainTool.GetID());
            // 120 cut to the projection 80 from the machine side, then by 30 from the workpiece side.
            Assert.Equal(new[] { 40.0, 10.0 }, ((TlHolder)single.MainHolder).GetSegments().Select(s => s.m_Height));
            // With two holder entries in its BOM, the Stack assembly gets a composite holder
            // instead of a single TlHolder.
            TlHolderComposite stack = (TlHolderComposite)objects.OfType<TlAssembly>().Last().MainHolder;
            Assert.Equal(new[] { "H1", "H2" }, stack.Holders.Select(h => h.Item2.Name));
            // Item3 holds an offset for each stacked holder: 15 for H1 and 0 for H2.
            Assert.Equal(new[] { 15.0, 0.0 }, stack.Holders.Select(h => h.Item3));
            // Item1 of the second holder is the first holder's ID, which links H2 to H1.
            Assert.Equal(stack.Holders[0].Item2.GetID(), stack.Holders[1].Item1);
        }

        [Fact]
        public void ImportJson_WithAnticollisionFiles_MakesValidProfilesCustomAndWritesTheComparison()
        {
            // The JSON goes into a temp subfolder with the profile file beside it; only P1 gets a
            // .dxf.
            string jsonFolder = Directory.CreateDirectory(Path.Combine(folder, "temp")).FullName;
            string jsonFile = TestFiles.WriteJson(jsonFolder, "tools.json", TestFiles.Tool("P1", MCToolType.EndMill, geometry: "p1"), TestFiles.Tool("P2", MCToolType.EndMill, geometry: "p2"));
            TestFiles.WriteDxf(Path.Combine(jsonFolder, "p1.dxf"), new[] { 0.0, 0, 5, 0 }, new[] { 5.0, 0, 5, 70 }, new[] { 5.0, 70, 0, 70 });

            Import(new MyJsonImport(TestFiles.StartLogger(folder), ".dxf", true, null, tooldb), jsonFile);

            List<TlToolMill> tools = TestFiles.OpenLibrary(tooldb).Objects.OfType<TlToolMill>().ToList();
            // P1, which has a readable file, becomes custom with three segments; P2 stays standard
            // with an empty profile.
            Assert.Equal((true, 3), (tools[0].IsCustom, tools[0].StoredProfile.GetProfileSegments().Count));
            Assert.Equal((false, 0), (tools[1].IsCustom, tools[1].StoredProfile.GetProfileSegments().Count));
            // The comparison CSV is written as tools_*.csv in folder, where the logger was
            // started, not beside the JSON.
            string[] rows = File.ReadAllLines(Directory.GetFiles(folder, "tools_*.csv").Single());
            // After the header, each row sets a tool value beside its profile's value. P1's
            // profile reaches x 5 and y 70, giving 10 and 70 next to the tool's 10 and 70. P2,
            // with no file, shows 0.
            Assert.Equal(new[] { "1;P1;True;10;10;70;70", "2;P2;False;10;0;70;0" }, rows.Skip(1));
        }
    }
}
