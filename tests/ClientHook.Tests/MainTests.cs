/*
 * Tests Main's directory processing, ZIP extraction and settings dialog, reaching the non-public
 * ProcessFilesInDirectory and ExtractZipFiles through reflection. xUnit builds a new instance for
 * each test, so each test uses its own folder for libraries, JSON, ZIPs and the log. Import runs
 * read JSON from under a directory into a tooldb. Export runs write JSON beside each tooldb. The
 * settings test fills in the open SettingsView by control name and then reloads the saved
 * settings.
 */
using ClientHook.Properties;
using ClientHook.Views;
using Cnc.Tool.Interop;
using JsonToolImport;
using Mastercam.App.Types;
using NETHookTest.Models;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ClientHook.Tests
{
    public class MainTests
    {
        private readonly string folder = TestFiles.NewFolder();

        /// <summary>
        /// Invokes the private static ProcessFilesInDirectory with arguments in its order:
        /// fromJson, directory, logger, null for the fourth parameter, then the destination
        /// library. An exception thrown inside comes back wrapped by Invoke.
        /// </summary>
        private static Result<int> Process(bool fromJson, string directory, MyLogger logger, string destFile)
        {
            MethodInfo process = typeof(Main).GetMethod("ProcessFilesInDirectory", BindingFlags.NonPublic | BindingFlags.Static);
            return (Result<int>)process.Invoke(null, new object[] { fromJson, directory, logger, null, destFile });
        }

        [Fact]
        public void ProcessFilesInDirectory_Import_ImportsTheJsonOfSubfolders()
        {
            string tooldb = Path.Combine(folder, "tools.tooldb");
            string temp = Path.Combine(folder, "temp");
            // The JSON sits in temp/sub, one level below the directory passed in, so the import
            // must search subfolders.
            TestFiles.WriteJson(Directory.CreateDirectory(Path.Combine(temp, "sub")).FullName, "tools.json", TestFiles.Tool("S1", MCToolType.EndMill));

            Result<int> result = Process(true, temp, TestFiles.StartLogger(folder), tooldb);

            Assert.Equal(0, result.Value);
            Assert.Equal("S1", TestFiles.OpenLibrary(tooldb).Objects.OfType<TlToolMill>().Single().MfgToolCode);
        }

        [Fact]
        public void ProcessFilesInDirectory_Export_WritesTheJsonOfEachLibraryBesideIt()
        {
            MyLogger logger = TestFiles.StartLogger(folder);
            // Builds a real library from two tools, one a FormMill, then puts a plain text file
            // with the tooldb extension beside it.
            string jsonFile = TestFiles.WriteJson(TestFiles.NewFolder(), "tools.json", TestFiles.Tool("E1", MCToolType.EndMill), TestFiles.Tool("F1", MCToolType.FormMill));
            new MyJsonImport(logger, null, Path.Combine(folder, "tools.tooldb")).ImportJson(new List<string> { jsonFile }, null);
            File.WriteAllText(Path.Combine(folder, "broken.tooldb"), "not a library");

            // Export run: fromJson is false and there is no destination, so output lands beside
            // each library in folder.
            Result<int> result = Process(false, folder, logger, null);

            Assert.True(result.IsSuccess, result.Error);
            Assert.Equal(1, result.Value);
            Assert.False(File.Exists(Path.Combine(folder, "broken.json")));
            // Reading the written tools.json back checks that codes and tool types, FormMill
            // included, survive the export.
            List<TlToolMill> tools = new TooldbJsonConverter(logger).ImportJson(Path.Combine(folder, "tools.json"), new List<string>());
            Assert.Equal(new[] { "E1", "F1" }, tools.Select(t => t.MfgToolCode));
            Assert.Equal(new List<MCToolType> { MCToolType.EndMill, MCToolType.FormMill }, tools.Select(t => t.GetMCToolType()));
        }

        [Fact]
        public void ExtractZipFiles_ReportsZipsWithoutToolLibraryJson()
        {
            // Builds good.zip and bad.zip, each with a JSON entry named after the ZIP plus an
            // errors.txt. The good entry holds JSON from TestFiles.WriteJson; the bad one holds an
            // empty array.
            foreach (string name in new[] { "good", "bad" })
            {
                using (ZipArchive zip = ZipFile.Open(Path.Combine(folder, name + ".zip"), ZipArchiveMode.Create))
                {
                    using (StreamWriter entry = new StreamWriter(zip.CreateEntry(name + ".json").Open()))
                    {
                        entry.Write(name == "good" ? File.ReadAllText(TestFiles.WriteJson(TestFiles.NewFolder(), "tools.json")) : "[]");
                    }
                    // Both ZIPs hold an errors.txt.
                    using (StreamWriter entry = new StreamWriter(zip.CreateEntry("errors.txt").Open()))
                    {
                        entry.Write("note of " + name);
                    }
                }
            }
            // ExtractZipFiles is a non-public instance method, so it is invoked on a new Main.
            MethodInfo extract = typeof(Main).GetMethod("ExtractZipFiles", BindingFlags.NonPublic | BindingFlags.Instance);

            List<string> errors = (List<string>)extract.Invoke(new Main(), new object[] { folder });

            // Only the empty-array JSON is reported; the errors.txt entries add no message.
            Assert.Equal("The file bad.json from the ZIP file bad.zip is invalid.", Assert.Single(errors));
            Assert.True(File.Exists(Path.Combine(folder, "good.json")));
        }

        [Fact]
        public void ChangeSettings_ShowsTheSettingsAndOkStoresThem()
        {
            // OK saves to Settings.Default, so the Reset in finally keeps the stored values out of
            // later tests.
            try
            {
                // ChangeSettings returns while the dialog is still open, which is why the form is
                // then found in Application.OpenForms.
                Assert.Equal(MCamReturn.NoErrors, new Main().ChangeSettings(0));
                SettingsView view = Application.OpenForms.OfType<SettingsView>().Single();
                // The controls sit directly on the form, so a non-recursive search by designer
                // name finds each one.
                Control Find(string name) => view.Controls.Find(name, false).Single();
                Find("defaultZipPathTextBox").Text = folder;
                Find("anticollisionFileExtTextBox").Text = ".stp";
                ((CheckBox)Find("usingAnticollisionFileCheckBox")).Checked = true;

                ((Button)Find("okButton")).PerformClick();

                Assert.Empty(Application.OpenForms.OfType<SettingsView>());
                // Reload rereads the saved values, so the check covers what OK stored, not only
                // what is in memory.
                Settings.Default.Reload();
                // Fields the test left alone come back as an empty import path and DirectFromFile
                // true.
                Assert.Equal((folder, "", true, ".stp", true), (Settings.Default.DefaultZipPath, Settings.Default.DefaultImportPath, Settings.Default.UsingAnticollisionFile, Settings.Default.AnticollisionFileExt, Settings.Default.DirectFromFile));
            }
            finally
            {
                Settings.Default.Reset();
            }
        }
    }
}
