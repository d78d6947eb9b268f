using Cnc.Tool.Interop;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

// MyLogger sets the process-wide Trace listeners, and the system unit flag is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ClientHook.Tests
{
    /// <summary>
    /// Writes the files that the tests read, in a new folder each.
    /// </summary>
    internal static class TestFiles
    {
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ClientHookTests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A tool as the tool JSON holds it.
        /// </summary>
        public static string Tool(string code, MCToolType type, string name = "Mill", string manufacturer = "SA", int diameter = 10, int length = 70, int flute = 20, string geometry = "")
        {
            return $@"{{""$type"":""Cnc.Tool.Interop.TlToolMill, Mastercam"",""FluteLength"":{flute},""GeometryFile"":""{geometry}"",""IsMetric"":false,""Manufacturer"":{{""Name"":""{manufacturer}""}},""MCToolType"":{(int)type},""MfgToolCode"":""{code}"",""Name"":""{name}"",""OverallDiameter"":{diameter},""OverallLength"":{length}}}";
        }

        public static string WriteJson(string folder, string name, params string[] tools)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, $@"{{""$values"":[{string.Join(",", tools)}]}}");
            return path;
        }

        /// <summary>
        /// An ASCII DXF file with one LINE on layer 1 per {x1, y1, x2, y2}.
        /// </summary>
        public static void WriteDxf(string path, params double[][] lines)
        {
            string F(double value) => value.ToString(CultureInfo.InvariantCulture);
            File.WriteAllText(path, "0\nSECTION\n2\nENTITIES\n"
                + string.Concat(lines.Select(l => $"0\nLINE\n8\n1\n10\n{F(l[0])}\n20\n{F(l[1])}\n11\n{F(l[2])}\n21\n{F(l[3])}\n"))
                + "0\nENDSEC\n0\nEOF\n");
        }

        public static ToolLibrarySystem OpenLibrary(string path)
        {
            ToolLibrarySystem library = new ToolLibrarySystem();
            Assert.True(library.OpenLibrary(path, false));
            return library;
        }

        public static MyLogger StartLogger(string folder)
        {
            MyLogger logger = new MyLogger();
            logger.StartLogger(Path.Combine(folder, "import-log.log"));
            return logger;
        }
    }
}
