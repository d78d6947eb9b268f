using ClientHook.Properties;
using ClientHook.Views;
using CSMastercamAssembly;
using JsonToolImport.Interfaces;
using Mastercam.App;
using Mastercam.App.Derived;
using Mastercam.App.Exceptions;
using Mastercam.App.Types;
using Mastercam.IO;
using Mastercam.IO.Types;
using Mastercam.Support.UI;
using NETHookTest.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;

namespace ClientHook
{
    /// <summary>
    /// First function called by mastercam
    /// </summary>
    public class Main : NetHook3App
    {
        /// <summary>
        /// This function is called when the user starts the plugin
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override MCamReturn Run(int param)
        {
            // Direct runs are refused; the work is started through the ImportFromJson,
            // ExportToJson and ChangeSettings entry points.
            DialogManager.OK("Run this program from the ribbon using either JSON Import or JSON Export", "Cannot run directly from file.");
            return MCamReturn.Cancel;
        }

        /// <summary>
        /// This method imports the projects into Mastercam
        /// </summary>
        /// <param name="param">default mastercam variable</param>
        /// <returns>Success of operation</returns>
        public MCamReturn ImportFromJson(int param)
        {
            return SetupAndPerformOperation(true, "Select the folder in which the .tooldb files are to be stored");
        }

        /// <summary>
        /// This method handles the exporting of ToolDB project files in a chosen folder to JSON.
        /// </summary>
        /// <param name="param">Default mastercam variable</param>
        /// <returns>Success of operation</returns>
        public MCamReturn ExportToJson(int param)
        {
            return SetupAndPerformOperation(false, "Browse for folder containing .tooldb files to convert to .json");
        }

        /// <summary>
        /// This method handles opening the configuration menu.
        /// </summary>
        /// <param name="param">Default mastercam param</param>
        /// <returns>Success of operation</returns>
        public MCamReturn ChangeSettings(int param)
        {
            SettingsView settings = new SettingsView();
            settings.TopLevel = true;
            // Passing Mastercam's main window as owner keeps the modeless settings form tied to
            // it.
            Control parent = Control.FromHandle(MastercamWindow.GetHandle().Handle);
            // The handler is not kept in a variable here; it is only constructed around the form.
            new ModelessDialogTabsHandler(settings);
            settings.StartPosition = FormStartPosition.CenterScreen;
            settings.Show(parent);
            return MCamReturn.NoErrors;
        }

        /// <summary>
        /// Prepares the user interface with all the folders and files required for the conversion.
        /// </summary>
        /// <param name="fromJson">Indicates the conversion direction. fromJson indicates the conversion JSON->ToolDB</param>
        /// <param name="browserDialogMessage">Message to be displayed to user when locating the project directory to be converted.</param>
        /// <returns>Mastercam boolean value</returns>
        private MCamReturn SetupAndPerformOperation(bool fromJson, string browserDialogMessage)
        {
            MyLogger logger = null;
            try
            {
                // Prompt the user to save their file first before continuing.
                var promptSaveResult = PromptSave();
                // Only Cancel stops the run; No continues without saving.
                if (promptSaveResult == DialogReturnType.Cancel)
                {
                    return MCamReturn.Cancel;
                }

                // Accordingly get the source directory and the zip-File
                string temporaryDirectory = ""; // Temporary working directory = shortest way to source directory (= projectdirectory)
                string destinationDirectory = null;
                string destinationFile = null;
                string prefix;
                MCamReturn retVal;

                if (fromJson)
                {
                    // Öffne Dateidialog, wähle ZIP-Dateien aus, kopiere sie in TEMP-Verzeichnis
                    string defaultZipPath = Settings.Default.DefaultZipPath;
                    List<string> zipfiles = OpenZipFileDialog(defaultZipPath);
                    if (zipfiles == null || zipfiles.Count == 0)
                    {
                        return MCamReturn.Cancel;
                    }
                    string defaultFilename = @"ToolDB.tooldb";
                    // Already ensured non-empty above, so the name always comes from the first
                    // ZIP, e.g. tools.zip gives tools.tooldb.
                    if (zipfiles?.Count > 0)
                    {
                        defaultFilename = Path.GetFileNameWithoutExtension(zipfiles[0]) + ".tooldb";
                    }
                    destinationFile = GetTargetFile(Settings.Default.DefaultImportPath, browserDialogMessage, defaultFilename);
                    // A folder is only asked for when no target file was picked; destinationFile
                    // and destinationDirectory are passed on, with at most one of them set.
                    if (string.IsNullOrEmpty(destinationFile))
                    {
                        // Hole Pfad zum Projekt-Verzeichnis
                        destinationDirectory = GetProjectDirectory(Settings.Default.DefaultImportPath, browserDialogMessage);
                        if (destinationDirectory == "")
                        {
                            return MCamReturn.Cancel;
                        }
                    }
                    // Returns the GUID folder; ZIPs sit in its temp subfolder, which keeps
                    // extracted data apart from the log written in the GUID folder.
                    temporaryDirectory = CopyFilesToTempDirectory(zipfiles); // Kopiere zipfile in TEMP-Verzeichnis
                    if (string.IsNullOrEmpty(temporaryDirectory)) { return MCamReturn.Cancel; }
                    List<string> ziperrorfiles = ExtractZipFiles(Path.Combine(temporaryDirectory, @"temp")); // Entpacke die DB-Dateien für den Import
                    // Any bad archive or JSON aborts before the logger starts, so nothing is
                    // imported and no log is written; the copied and extracted files are deleted.
                    if (ziperrorfiles.Count > 0)
                    {
                        ziperrorfiles.Add("\r\n\r\nThe import was canceled. No data was imported.");
                        DialogManager.Error(string.Join("\r\n", ziperrorfiles), "Errors occurred during import");
                        DeleteDirectory(temporaryDirectory);
                        return MCamReturn.Cancel;
                    }
                }
                else // fromJson ==> ToJson
                {
                    temporaryDirectory = GetProjectDirectory(Settings.Default.DefaultImportPath, browserDialogMessage);
                    if (temporaryDirectory == "")
                    {
                        return MCamReturn.Cancel;
                    }
                }

                // Initialize Logger
                logger = new MyLogger();
                // The GUID in the name keeps the log unique per run; for imports it lands in the
                // GUID folder, above the temp subfolder that gets deleted.
                prefix = fromJson ? "import-log-" : "export-log-";
                logger.StartLogger(String.Format(@"{0}\{1}{2}.log", temporaryDirectory, prefix, Guid.NewGuid()));

                // From here on the path points at the extracted files, not at the log folder.
                if (fromJson) temporaryDirectory = Path.Combine(temporaryDirectory, @"temp"); // Path for the source files

                // Final operation.
                retVal = PerformOperation(fromJson, temporaryDirectory, logger, destinationDirectory, destinationFile);

                // Delete Working/temporary directory if we are doing an import
                if (fromJson)
                {
                    try
                    {
                        // Only the temp subfolder is deleted; the GUID folder with the log stays
                        // so the log can still be opened.
                        DeleteDirectory(temporaryDirectory);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Das Verzeichnis " + temporaryDirectory + " konnte nicht gelöscht werden: ", e);
                    }
                }

                // Not reached when an exception jumps to the outer catch, which stops the logger
                // itself.
                logger.StopLogger();

                return retVal;
            }
            catch (Exception e)
            {
                // Any failure, including a log path the logger rejects, ends here as a Mastercam
                // error dialog; a logger that is still running is stopped, so the log file is
                // released.
                if (logger?.GetLogStatus() == LogStatus.RUNNING) logger.StopLogger();
                DialogManager.Exception(new MastercamException(e.Message));
                return MCamReturn.ErrorsOccurred;
            }
        }

        /// <summary>
        /// Performs the operation of the JSON-conversion
        /// </summary>
        /// <param name="fromJson">Determines if it is an import or an export</param>
        /// <param name="projectDirectory">The Project Directory full path as a string</param>
        /// <param name="logger">Initialized instance of a logger</param>
        /// <returns>Mastercam boolean value</returns>
        private static MCamReturn PerformOperation(bool fromJson, string projectDirectory, ILogger logger, string destinationDirectory, string destinationFile)
        {
            if (Directory.Exists(projectDirectory))
            {
                Cursor.Current = Cursors.WaitCursor;
                // The Result carries the count of failed imports; a failure means the run could
                // not proceed at all.
                var operationResult = ProcessFilesInDirectory(fromJson, projectDirectory, logger, destinationDirectory, destinationFile);
                if (operationResult.IsFailure)
                {
                    PromptLogOpen($"Operation Unsuccessful:\n{operationResult.Error}", logger);
                    logger.LogError(operationResult.Error);
                    return MCamReturn.ErrorsOccurred;
                }
                else
                {
                    // ProcessFilesInDirectory adds at most one to this count for the whole import,
                    // so the number shown is 0 or 1.
                    if (operationResult.Value > 0)
                    {
                        PromptLogOpen($"{operationResult.Value} file(s) failed to import.", logger);
                    }
                    else
                    {
                        // Shown for the export direction too, since only the count decides which
                        // message appears.
                        if (DialogManager.YesNo("The import has been completed.\n\nDo you want to start the Mill Tool Manager?",
                            "Operation Successful").Equals(DialogReturnType.Yes))
                        {
                            DialogManager.RunToolManager();
                        }
                    }
                    return MCamReturn.NoErrors;
                }
            }
            else
            {
                DialogManager.OK("Operation Aborted: Specified directory does not exist.", "Operation Status");
                logger.LogError("Operation Aborted: Specified directory does not exist.");
                return MCamReturn.ErrorsOccurred;
            }
        }

        /// <summary>
        /// Processes the files in the specified directory.
        /// </summary>
        /// <param name="fromJson">If true, processes JSON files; otherwise, processes TOOLDB files.</param>
        /// <param name="directoryPath">The directory to search for files.</param>
        /// <param name="logger">The logger instance to use for logging.</param>
        /// <param name="destFile">Gets the destinations ToolDB file or null if not given</param>
        /// <param name="destDirectory">Gets the destinations directory</param>
        /// <returns>Result of the process.</returns>
        private static Result<int> ProcessFilesInDirectory(bool fromJson, string directoryPath, ILogger logger, string destDirectory, string destFile)
        {
            try
            {
                string jsonImportFilePattern = fromJson ? "*.json" : "*.tooldb";
                string toolAssemblyFilePattern = "*.xml";
                string errorFilePattern = "*.txt";
                // An import also searches the subfolders that the ZIPs were extracted into.
                SearchOption searchOption = fromJson ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                // Get all JSON-Files (or TOOLDB Files in the temporary directory
                List<string> files = new List<string>(Directory.GetFiles(directoryPath, jsonImportFilePattern, searchOption));
                List<string> xmlfiles = new List<string>(Directory.GetFiles(directoryPath, toolAssemblyFilePattern, searchOption));
                // Assemblies are read before the error notes are shown, so an unreadable XML stops
                // the run before the user is asked.
                List<MastercamAssembly> assemblies = readXMLToAssemblies(xmlfiles);
                List<string> errorfiles = new List<string>(Directory.GetFiles(directoryPath, errorFilePattern, searchOption));
                // The user sees the preparation problems and may stop the import; answering Yes
                // continues with the same files.
                if (errorfiles.Count > 0)
                {
                    Result displayerrorfiles = readAndDisplayErrorfiles(errorfiles);
                    if (displayerrorfiles.IsFailure) { return Result.Fail<int>(displayerrorfiles.Error); }
                }
                // Checks extension and existence again, since the listed names come from the
                // search pattern.
                if (!AllFilesValid(files, fromJson)) { return Result.Fail<int>("One or more files are invalid."); }
                int badFiles = 0;

                // Starts as a failure; each direction sets it once its work is done.
                Result importResult = Result.Fail("nothing to do");
                if (fromJson)
                {
                    MyJsonImport myImport;
                    if (Properties.Settings.Default.UsingAnticollisionFile)
                    {
                        // The anticollision settings are passed only when that option is enabled;
                        // otherwise the shorter constructor is used.
                        myImport = new(logger, Settings.Default.AnticollisionFileExt, Settings.Default.DirectFromFile, destDirectory, destFile);
                    }
                    else
                    {
                        myImport = new(logger, destDirectory, destFile);
                    }
                    importResult = myImport.ImportJson(files, assemblies);
                }
                else
                {
                    // The export writes the JSON of each library beside it as <name>.json; a file
                    // that cannot be opened as a library gets none and fails the export.
                    JsonToolImport.TooldbJsonConverter converter = new JsonToolImport.TooldbJsonConverter(logger);
                    List<string> unreadable = new List<string>();
                    foreach (string file in files)
                    {
                        string json = converter.ImportTooldb(file);
                        if (json == null)
                        {
                            unreadable.Add(Path.GetFileName(file));
                            continue;
                        }
                        File.WriteAllText(Path.ChangeExtension(file, ".json"), json);
                    }
                    importResult = unreadable.Count == 0 ? Result.Ok() : Result.Fail("Cannot open the tool library: " + string.Join(", ", unreadable));
                }

                // An import failure is logged and counted, not returned as a failure, so the
                // caller still reports success with one failed file.
                if (importResult.IsFailure)
                {
                    logger.LogError("Error importing files : " + importResult.Error);
                    badFiles += 1;
                }

                return Result.Ok(badFiles);
            }
            catch (Exception e)
            {
                // Any I/O or parsing exception becomes a failed Result, which the caller shows
                // together with the log prompt.
                return Result.Fail<int>(e.Message);
            }
        }

        private static Result readAndDisplayErrorfiles(List<string> errorfiles)
        {
            string msg = "The following problems arose when preparing the data. Should the file still be imported?\n";
            foreach (string errorfile in errorfiles)
            {
                // All notes are joined into one prompt, one block per file.
                msg += File.ReadAllText(errorfile) + "\n";
            }
            // The dialog text is cut to its first 1000 characters, with a hint to read the full
            // notes in the ZIP.
            if (msg.Length > 1000)
            {
                msg = msg.Substring(0, 1000) + "\n...\nPlease check errors.txt in .zip file for further error messages";
            }

            var dialogResult = DialogManager.YesNo(msg, "Problems found during data preparation");
            // Only an explicit No cancels; any other answer continues.
            if (dialogResult == DialogReturnType.No)
            {
                return Result.Fail("User canceled import due to errors in data preparation");

            }
            return Result.Ok();
        }

        private static List<MastercamAssembly> readXMLToAssemblies(List<string> xmlfiles)
        {

            // Never null here, since the caller always passes a list, so the result is a list
            // possibly empty.
            if (xmlfiles is null) return null;
            List<MastercamAssembly> returnvalue = new();
            foreach (string xmlfile in xmlfiles)
            {
                MastercamAssembly assembly = MastercamAssembly.FromXML(File.ReadAllText(xmlfile));
                returnvalue.Add(assembly);
            }
            return returnvalue;
        }

        /// <summary>
        /// Search for a folder in the filesystem by UI.
        /// </summary>
        /// <returns>Path for folder as a string, empty if none chosen</returns>
        private static string GetProjectDirectory(string startIn, string browserDialogMessage)
        {
            FolderBrowserDialog browser = new FolderBrowserDialog()
            {
                RootFolder = Environment.SpecialFolder.MyComputer,
                Description = browserDialogMessage,
                SelectedPath = startIn
            };

            DialogResult result = browser.ShowDialog();
            // An empty string, never null, signals cancel; callers compare against "".
            return result == DialogResult.OK ? browser.SelectedPath : string.Empty;
        }

        private static string GetTargetFile(string startIn, string browserDialogMessage, string defaulttargetfilename)
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Filter = "ToolDB files (*.tooldb)|*.tooldb";
                saveFileDialog.Title = "Select or specify the desired ToolDB";
                saveFileDialog.CheckFileExists = false;
                saveFileDialog.FileName = defaulttargetfilename;
                // The target may be an existing database to import into, so no overwrite warning
                // is shown and a new name is also accepted.
                saveFileDialog.OverwritePrompt = false;
                // Falls back to the user's Downloads folder when the setting is empty or missing.
                if (string.IsNullOrEmpty(startIn) || !Directory.Exists(startIn))
                {
                    // Ermittle %USERPROFILE%\Downloads als default-Verzeichnis
                    startIn = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\Downloads";
                }
                else
                {
                    // With a valid start folder the suggested name is given as a full path inside
                    // it.
                    saveFileDialog.FileName = startIn + "\\" + defaulttargetfilename;
                }
                // Checked again because the Downloads folder may not exist either; then the dialog
                // picks its own start folder.
                if (!string.IsNullOrEmpty(startIn) && Directory.Exists(startIn))
                {
                    saveFileDialog.InitialDirectory = startIn;
                }
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    return saveFileDialog.FileName;
                }
            }
            // Null, unlike GetProjectDirectory's empty string, marks a cancelled choice.
            return null; // explicitly return null if no file was chosen by user
        }

        private List<string> OpenZipFileDialog(string startIn)
        {
            List<string> returnvalue = new List<string>();
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "ZIP files (*.zip)|*.zip";
                openFileDialog.Multiselect = true;

                openFileDialog.Title = "Select the files to be imported";

                if (string.IsNullOrEmpty(startIn) || !Directory.Exists(startIn))
                {
                    // Ermittle %USERPROFILE%\Downloads als default-Verzeichnis
                    startIn = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\Downloads";
                }
                if (!string.IsNullOrEmpty(startIn) && Directory.Exists(startIn))
                {
                    openFileDialog.InitialDirectory = startIn;
                }

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Multiselect allows several ZIPs; cancel leaves the list empty, which the
                    // caller treats as cancel.
                    returnvalue.AddRange(openFileDialog.FileNames);
                }
            }
            return returnvalue;
        }

        private string CopyFilesToTempDirectory(List<string> files)
        {
            if (files == null || files.Count == 0)
            {
                // A null or empty return is treated by the caller as cancel.
                return null;
            }

            string tempBasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp");
            string uniqueTempDir = Path.Combine(tempBasePath, Guid.NewGuid().ToString());

            try
            {
                // Erstelle ein temporäres Verzeichnis
                Directory.CreateDirectory(uniqueTempDir);
                string tempdir = Path.Combine(uniqueTempDir, "temp");
                Directory.CreateDirectory(tempdir);

                // Kopiere die Dateien in das temporäre Verzeichnis
                foreach (string file in files)
                {
                    // Files that vanished after selection are skipped silently.
                    if (File.Exists(file))
                    {
                        string destFile = Path.Combine(tempdir, Path.GetFileName(file));
                        // Same-named ZIPs from different folders overwrite each other here, so
                        // only the last one copied is kept.
                        File.Copy(file, destFile, true);
                    }
                }

                return uniqueTempDir;
            }
            catch (Exception ex)
            {
                // Any failure to create or copy is shown, then gives null, which the caller treats
                // as cancel.
                DialogManager.Error("The ZIP files could not be copied to a temporary folder: " + ex.Message, "Errors occurred during import");
                return null;
            }
        }

        private List<string> ExtractZipFiles(string directoryPath)
        {
            List<string> returnvalue = new List<string>();
            // Prüfe, ob das Verzeichnis existiert
            if (string.IsNullOrEmpty(directoryPath) || !Directory.Exists(directoryPath))
            {
                // Returned as an error entry, so a missing folder aborts the import like a bad
                // archive.
                returnvalue.Add("Path not found: " + (directoryPath ?? "NULL"));
                return returnvalue;
            }

            try
            {
                // Hole alle *.zip-Dateien im Verzeichnis
                string[] zipFiles = Directory.GetFiles(directoryPath, "*.zip");

                foreach (string zipFile in zipFiles)
                {
                    // Entpacke jede ZIP-Datei in das Zielverzeichnis
                    // A file of the same name from an earlier ZIP is overwritten.
                    using (ZipArchive archive = ZipFile.OpenRead(zipFile))
                    {
                        foreach (ZipArchiveEntry entry in archive.Entries)
                        {
                            string target = Path.GetFullPath(Path.Combine(directoryPath, entry.FullName));
                            // Every entry stays inside the folder, as with ExtractToDirectory.
                            if (!target.StartsWith(Path.GetFullPath(directoryPath) + Path.DirectorySeparatorChar))
                            {
                                throw new IOException($"The entry {entry.FullName} lies outside the folder.");
                            }
                            Directory.CreateDirectory(Path.GetDirectoryName(target));
                            if (entry.Name.Length > 0) entry.ExtractToFile(target, true);
                        }
                    }
                    Console.WriteLine($"Datei entpackt: {zipFile} -> {directoryPath}");
                    // Entry names are read from the archive and combined with the folder, so JSON
                    // entries in subfolders are checked at their extracted paths.
                    List<string> jsonfiles = GetListOfJsonFiles(zipFile);
                    // An archive with no JSON entry, or one that could not be read, is reported as
                    // invalid.
                    if (jsonfiles.Count == 0)
                    {
                        returnvalue.Add($"The ZIP file {Path.GetFileName(zipFile)} is invalid.");
                    }
                    foreach (string jsonfile in jsonfiles)
                    {
                        string filepath = Path.Combine(directoryPath, jsonfile);
                        // The check is only a text search for a "$values" key, not a full parse.
                        if (!IsMastercamJson(filepath))
                        {
                            returnvalue.Add($"The file {jsonfile} from the ZIP file {Path.GetFileName(zipFile)} is invalid.");
                        }
                    }
                }
                return returnvalue;
            }
            catch (Exception ex)
            {
                // An exception stops processing of the remaining ZIPs and adds one error entry.
                returnvalue.Add("Import error: " + ex.Message);
                return returnvalue;
            }
        }

        private bool IsMastercamJson(string jsonfile)
        {
            // in a perfect world, we would parse into an object, delete the values that we do not need, and
            // add the expected values. This is the remainder of the concept - I was better of parsing into a plain JSON-string and
            // check the substring.

            try
            {
                string jsonContent = File.ReadAllText(jsonfile);
                return jsonContent.Contains("\"$values\"");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fehler: " + ex.Message);
                // A file that cannot be read counts as invalid.
                return false;
            }
        }

        private List<string> GetListOfJsonFiles(string zipFilepath)
        {
            List<string> returnvalue = new List<string>();
            try
            {
                // Öffnen der ZIP-Datei
                using (ZipArchive archive = ZipFile.OpenRead(zipFilepath))
                {
                    // Sammle alle JSON-Dateien im ZIP-Archiv
                    foreach (var entry in archive.Entries)
                    {
                        if (entry.FullName.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                        {
                            returnvalue.Add(entry.FullName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A read error yields an empty list, which the caller reports as an invalid ZIP.
                Console.WriteLine($"Fehler: {ex.Message}");
            }

            return returnvalue;
        }

        private void DeleteDirectory(string directoryPath)
        {
            // Prüfen, ob das Verzeichnis existiert
            if (Directory.Exists(directoryPath))
            {
                // Lösche alle Dateien im Verzeichnis
                string[] filePaths = Directory.GetFiles(directoryPath);
                // Files are removed first because Directory.Delete without recursion requires an
                // empty folder.
                foreach (var filePath in filePaths)
                {
                    File.Delete(filePath);
                }

                // Lösche alle Unterverzeichnisse im Verzeichnis (rekursiv)
                string[] subDirPaths = Directory.GetDirectories(directoryPath);
                foreach (var subDirPath in subDirPaths)
                {
                    DeleteDirectory(subDirPath);
                }

                // Lösche das Verzeichnis selbst
                Directory.Delete(directoryPath);

                Console.WriteLine($"Verzeichnis {directoryPath} wurde gelöscht.");
            }
            else
            {
                Console.WriteLine($"Das Verzeichnis {directoryPath} existiert nicht.");
            }
        }

        /// <summary>
        /// Helper function to prompt user for save before continuing.
        /// </summary>
        private static DialogReturnType PromptSave()
        {
            var yesNoCancelResult = DialogManager.YesNoCancel("Would you like to save this file before proceeding?", "Save file.");
            if (yesNoCancelResult == DialogReturnType.Yes)
            {
                // Only Yes saves.
                FileManager.Save();
            }

            return yesNoCancelResult;
        }

        /// <summary>
        /// Helper function to prompt user for logger at end of conversion.
        /// </summary>
        /// <param name="dialogMsg">Dialog message as a string</param>
        /// <param name="logger">The logger object used in the conversion os the log can be opened after user prompt</param>
        private static void PromptLogOpen(string dialogMsg, ILogger logger)
        {
            var promptLogger = DialogManager.YesNo(dialogMsg + "\n\nWould you like to open the log?", "Operation Status");
            if (promptLogger == DialogReturnType.Yes)
            {
                // Opens the log with its associated program; needs a started logger, otherwise the
                // path is empty.
                Process.Start(logger.GetFilePath());
            }
        }

        /// <summary>
        /// Method to check if all files are valid for the type of convertion.
        /// </summary>
        /// <param name="fromJson">indicates if converting from JSON. True for JSON->ToolDB</param>
        private static bool AllFilesValid(List<string> files, bool fromJson)
        {
            string extension = fromJson ? ".json" : ".tooldb";

            foreach (string file in files)
            {
                // The extension test ignores case, as the file search does.
                if (!file.EndsWith(extension, StringComparison.OrdinalIgnoreCase) || !File.Exists(file))
                {
                    return false;
                }
            }


            // An empty list counts as valid.
            return true;
        }
    }
}
