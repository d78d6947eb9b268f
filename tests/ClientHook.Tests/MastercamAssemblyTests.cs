/*
 * Round-trips a MastercamAssembly through ToXML and FromXML. It checks that holder, assembly and
 * BOM fields survive, that an unset nullable OverallLength stays null, and that malformed XML
 * gives null instead of an exception.
 */
using CSMastercamAssembly;
using System.Collections.Generic;
using Xunit;
using static CSMastercamAssembly.MastercamAssembly;

namespace ClientHook.Tests
{
    public class MastercamAssemblyTests
    {
        [Fact]
        public void FromXml_KeepsHoldersAssembliesAndBomItems()
        {
            MastercamAssembly assembly = new MastercamAssembly();
            assembly.Holders.Add(new MastercamHolder { HolderName = "H1", UpperConnectionType = "HSK", IsMetric = true, StepFile = "h1.stp" });
            assembly.Assemblies.Add(new MCAssembly { AssemblyName = "A1", BOM = new List<MCBOM> { new MCBOM { Position = 2, JSON = true, Name = "T1", Projection = 25.5 } } });

            MastercamAssembly read = FromXML(assembly.ToXML());

            MastercamHolder holder = Assert.Single(read.Holders);
            Assert.Equal(("H1", "HSK", true, "h1.stp"), (holder.HolderName, holder.UpperConnectionType, holder.IsMetric, holder.StepFile));
            MCAssembly readAssembly = Assert.Single(read.Assemblies);
            Assert.Equal("A1", readAssembly.AssemblyName);
            MCBOM item = Assert.Single(readAssembly.BOM);
            // Projection is nullable, so its Value is compared; 25.5 checks that a fraction
            // survives the XML.
            Assert.Equal((2, true, "T1", 25.5), (item.Position, item.JSON, item.Name, item.Projection.Value));
            Assert.Null(item.OverallLength);
        }

        [Fact]
        public void FromXml_GivesNullForBadXml()
        {
            // The Holders element is never closed, so the XML cannot be parsed.
            Assert.Null(FromXML("<MastercamAssembly><Holders>"));
        }
    }
}
