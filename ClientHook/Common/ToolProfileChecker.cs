using Cnc.Tool.Interop;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ClientHook.Common
{
    /// <summary>
    /// Compares the imported profiles of the tools in a library with their parametric definition.
    /// </summary>
    public static class ToolProfileChecker
    {
        /// <summary>
        /// Writes a ';'-separated report with one row per mill tool of the library: its number,
        /// code and custom flag, its overall diameter and length, and those of its profile.
        /// </summary>
        /// <param name="tooldbFile">The library to check</param>
        /// <param name="csvFile">The report to write</param>
        public static void CompareToolProfileVsParametric(string tooldbFile, string csvFile)
        {
            ToolLibrarySystem toolLibrary = new ToolLibrarySystem();
            toolLibrary.OpenLibrary(tooldbFile, false);
            List<TlToolMill> tools = new List<TlToolMill>();
            toolLibrary.GetAllTlToolMills(tools);
            toolLibrary.CloseLibrary();

            List<string> rows = new List<string> { "ToolNumber;MfgToolCode;IsCustom;OverallDiameter;ProfileDiameter;OverallLength;ProfileLength" };
            foreach (TlToolMill tool in tools)
            {
                List<TlProfileSegment> segments = tool.StoredProfile.GetProfileSegments();
                List<double> xs = segments.SelectMany(s => new[] { s.StartX, s.EndX }).DefaultIfEmpty(0).ToList();
                List<double> ys = segments.SelectMany(s => new[] { s.StartY, s.EndY }).DefaultIfEmpty(0).ToList();
                object[] values = { tool.ToolNumber, tool.MfgToolCode, tool.IsCustom, tool.OverallDiameter, 2 * xs.Max(), tool.OverallLength, ys.Max() - ys.Min() };
                rows.Add(string.Join(";", values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture))));
            }
            File.WriteAllLines(csvFile, rows);
        }
    }
}
