/*
 * Builds a Mastercam tool library file from JSON tool files, optional anti-collision profile files
 * and optional holder and assembly definitions. ImportJson chooses the library path and hands the
 * work to ConvertAndAdjustJsonTools. That method converts every JSON file to mill tools, opens the
 * library and numbers the new tools after the mill tools already in it. It then attaches profiles,
 * builds holders from STEP files and assembles tool-holder assemblies from their bill-of-material
 * entries, then adds everything and closes the library. The static manufacturerData table maps
 * short manufacturer codes to a full name and ID for both tools and holders, and the constructor
 * fields decide whether and how profiles are imported.
 */
using ClientHook.Common;
using Cnc.Tool.Interop;
using CSMastercamAssembly;
using JsonToolImport;
using JsonToolImport.Interfaces;
using JsonToolImport.Validation;
using Mastercam.IO;
using Mastercam.IO.Types;
using NETHookTest.Models;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Lifetime;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static Mastercam.App.MCamEvents;

namespace ClientHook
{
    /// <summary>
    /// One instance serves one configuration. The three-argument constructor leaves
    /// antiCollisionFileExt null, which turns off profile import and the profile check, while the
    /// five-argument one sets it. All fields are readonly and set at construction, so ImportJson
    /// can be called again with other files.
    /// </summary>
    public class MyJsonImport
    {
        #region Fields

        /// <summary>
        /// First number given when the library holds no mill tools yet; otherwise numbering
        /// continues after them. With 5 mill tools already in the file, the first imported tool
        /// gets number 6 (1 + 5).
        /// </summary>
        private const int ToolNumberStart = 1;

        /// <summary>
        /// Maps an upper-case short manufacturer code to its "id" GUID text and full "name".
        /// getManufacturerNameByShortName upper-cases its input before the lookup, while
        /// GetManufacturerByJ3 uses the name exactly as given, so only upper-case codes match
        /// there. The "default" entry is not a code: its id is given to manufacturers that are not
        /// found, and because its key is lower case the upper-cased lookup never hits it. Some full
        /// names appear under more than one code, each with its own id.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> manufacturerData = new Dictionary<string, Dictionary<string, string>>
        {
            {"EM", new Dictionary<string, string>{{"id", "{D3C831D4-5BDD-1842-AECA-E67701598527}"}, {"name", "Emuge"}}},
            {"FSA", new Dictionary<string, string>{{"id", "{5E17A709-231E-CB42-A7A4-538B028484E6}"}, {"name", "Fraisa"}}},
            {"GARR", new Dictionary<string, string>{{"id", "{95123F6E-134A-594E-AF53-14C4F9C43018}"}, {"name", "Garr"}}},
            {"IL", new Dictionary<string, string>{{"id","{C99DCCE9-CCC7-4EB2-A253-993047BFF9E7}"}, {"name", "Ingersoll"}}},
            {"IS", new Dictionary<string, string>{{"id", "{3221DB76-7941-11DF-97C7-7490DFD72085}"}, {"name", "ISCAR"}}},
            {"MI", new Dictionary<string, string>{{"id", "{40CA9F68-B75A-C44B-963D-5C7E92666384}"}, {"name", "Mitsubishi"}}},
            {"OSG", new Dictionary<string, string>{{"id", "{502F4423-70D0-FD43-8B19-5190D8C78B67}"}, {"name", "OSG"}}},
            {"SA", new Dictionary<string, string>{{"id","{FB695C0E-B8EC-4701-AE8F-0A34B4FC31B5}"}, {"name", "Sandvik"}}},
            {"SO", new Dictionary<string, string>{{"id", "{D979D776-2C8C-47E3-9F6F-FC243C5F7476}"}, {"name", "Seco"}}},
            {"SU", new Dictionary<string, string>{{"id", "{9CB1F5DD-844B-4A2F-8B36-1B852643FBDB}"}, {"name", "Sumitomo"}}},
            {"BK", new Dictionary<string, string>{{"id", "{5128eae7-0054-4a06-8236-80526219cc51}"}, {"name", "Boehlerit"}}},
            {"CE", new Dictionary<string, string>{{"id", "{cd8b9e60-c310-4f6e-ac79-4f95368c0026}"}, {"name", "Ceratizit"}}},
            {"CT", new Dictionary<string, string>{{"id", "{274d036f-7a41-4c05-8d4d-0e031016fa2b}"}, {"name", "Ceramtec"}}},
            {"E", new Dictionary<string, string>{{"id", "{595614c4-69d7-4c54-b20e-20e3e91623af}"}, {"name", "Emuge"}}},
            {"FT", new Dictionary<string, string>{{"id", "{83717220-20b7-47d9-9ece-97dfe3f5ea1a}"}, {"name", "Fette"}}},
            {"GG", new Dictionary<string, string>{{"id", "{e868b285-0670-460b-ae36-b82801cba74e}"}, {"name", "Gühring"}}},
            {"HK", new Dictionary<string, string>{{"id", "{b2b32bff-3109-414c-bf08-c0c13178c080}"}, {"name", "Hahn+Kolb"}}},
            {"HOG", new Dictionary<string, string>{{"id","{6189713d-2339-4962-b3d6-b2ca94ef9fb9}"}, {"name", "Hoffmann Group"}}},
            {"HORN", new Dictionary<string, string>{{"id","{9f6fbefb-86f6-4a64-9c96-fc194a8ebedb}"}, {"name", "Paul Horn"}}},
            {"HPW", new Dictionary<string, string>{{"id", "{6c41b229-3c39-4bc6-a26e-24b527eedef3}"}, {"name", "Hachenbach"}}},
            {"HUV", new Dictionary<string, string>{{"id","{6b6e0319-abeb-49e9-b4be-d4ab41178f1e}"}, {"name", "Hofmann & Vratny"}}},
            {"IND", new Dictionary<string, string>{{"id","{a227444b-6067-4d38-a430-7e40093539a6}"}, {"name", "Index"}}},
            {"INO", new Dictionary<string, string>{{"id", "{cacb6771-2773-4348-bf07-e55dc538debb}"}, {"name", "Inovatools"}}},
            {"JO", new Dictionary<string, string>{{"id","{6283a0f7-8308-43b2-a436-d6f11bf91e91}"}, {"name", "Jongen"}}},
            {"KH", new Dictionary<string, string>{{"id", "{2843dbbc-ceba-4e8d-a3cc-8bb66317f69a}"}, {"name", "Kennametal"}}},
            {"KOG", new Dictionary<string, string>{{"id","{d0b79191-74d3-4c31-8831-613e66161a6c}"}, {"name", "Komet Group"}}},
            {"KOR", new Dictionary<string, string>{{"id", "{b1ae732c-76d8-4d5b-aa8d-bd03b4b3fe53}"}, {"name", "Korloy"}}},
            {"KYO", new Dictionary<string, string>{{"id","{62a2e1e7-7843-4079-86c1-e7f7ae5b14be}"}, {"name", "Kyocera"}}},
            {"LK", new Dictionary<string, string>{{"id","{ca085f64-88c5-454d-ba4f-9b6a21d04606}"}, {"name", "Kelch"}}},
            {"LMTF", new Dictionary<string, string>{{"id","{23bbe921-4eb1-4503-8983-6e83dd6ea73d}"}, {"name", "LMT Fette"}}},
            {"LMTK", new Dictionary<string, string>{{"id","{1fecdd18-1ceb-46f4-98e4-34d72dcf212f}"}, {"name", "LMT Kieninger"}}},
            {"MA", new Dictionary<string, string>{{"id","{7fb3d343-3258-454a-9333-f28df72400ac}"}, {"name", "HAM-Andreas Maier"}}},
            {"MH", new Dictionary<string, string>{{"id", "{cffeaecd-ccec-4abc-9864-42f379889e4f}"}, {"name", "MOLDINO Tool Engineering Europe GmbH"}}},
            {"MP", new Dictionary<string, string>{{"id","{d2e91b37-e5e5-4155-9046-41809eb99277}"}, {"name", "Mapal"}}},
            {"NK", new Dictionary<string, string>{{"id", "{9929356e-6691-4daf-bbb5-fda34d297109}"}, {"name", "Nikken"}}},
            {"PH", new Dictionary<string, string>{{"id","{698c718c-635b-421d-b0b0-934ee3b61a8b}"}, {"name", "Paul Horn"}}},
            {"POKO", new Dictionary<string, string>{{"id","{5c5be620-9cb6-407f-8b8c-897d0fecd088}"}, {"name", "Pokolm Frästechnik"}}},
            {"PT", new Dictionary<string, string>{{"id","{851770a1-ce91-46ee-a4d1-c4609cd11961}"}, {"name", "Ceratizit"}}},
            {"RN", new Dictionary<string, string>{{"id","{2dd5e3b0-e1d7-4c44-9eb6-e4a37df9b2b6}"}, {"name", "Ruebig"}}},
            {"SAR", new Dictionary<string, string>{{"id", "{f282d359-177e-4b6d-8f8b-1eb1ed5a022e}"}, {"name", "Sartorius Werkzeuge"}}},
            {"SG", new Dictionary<string, string>{{"id", "{c02b80f8-61d8-42a2-be0a-521c272597e0}"}, {"name", "Schumacher"}}},
            {"SJ", new Dictionary<string, string>{{"id","{2e386915-dba8-4076-ba49-d263f3da4cac}"}, {"name", "Schunk"}}},
            {"SGS", new Dictionary<string, string>{{"id","{a66a5e1a-2458-4789-b676-c11bd219ba09}"}, {"name", "Kyocera SGS Precision"}}},
            {"SV", new Dictionary<string, string>{{"id", "{b94f9576-2edb-4c35-8e73-d799f979d9cb}"}, {"name", "Sandvik-Coromant"}}},
            {"TT", new Dictionary<string, string>{{"id","{446d8683-c4e9-45ec-a5a9-3a356f155c73}"}, {"name", "Tungaloy"}}},
            {"UT", new Dictionary<string, string>{{"id","{9136e0df-c89c-409c-9b78-35741c71c616}"}, {"name", "Union Tool"}}},
            {"WA", new Dictionary<string, string>{{"id","{a7f7e9db-e831-4168-8420-07987033b1f0}"}, {"name", "Walter"}}},
            {"W", new Dictionary<string, string>{{"id","{b3866891-08ae-467d-9ba0-fe223a93573d}"}, {"name", "Walter"}}},
            {"WHP", new Dictionary<string, string>{{"id","{260ebfcb-75b4-4407-b954-6347c56e3c04}"}, {"name", "Wohlhaupter"}}},
            {"WI", new Dictionary<string, string>{{"id","{2447f389-364d-43b1-ba6e-c466656ca894}"}, {"name", "Widia"}}},
            {"WK", new Dictionary<string, string>{{"id", "{3ac6a3d2-1620-4882-b628-2486cf48754c}"}, {"name", "Werkö"}}},
            {"WNT", new Dictionary<string, string>{{"id","{309f2d56-9e3d-43cf-9f5d-bc765527a276}"}, {"name", "WNT"}}},
            {"YMW", new Dictionary<string, string>{{"id", "{42c1a7b7-4ac4-4c3d-bafa-9e7f79a57e37}"}, {"name", "Yamawa"}}},
            {"ZCC", new Dictionary<string, string>{{"id", "{e6fc9c41-e4cf-45ee-82f3-14ef5228c314}"}, {"name", "ZCC Cutting Tools"}}},
            { "default", new Dictionary<string, string>
                {
                    { "id", "{24994aab-6159-4ace-81c7-bff739339a1a}" },
                    { "name", "CIMSOURCE" }
                }
            }
        };

        private readonly Cnc.Tool.Interop.TlManufacturer manufacturer;
        /// <summary>
        /// Written to throughout the import; the constructor rejects a logger whose status is not
        /// RUNNING.
        /// </summary>
        private readonly ILogger logger;
        /// <summary>
        /// Null turns off profile import and the CSV profile comparison. Otherwise it is appended
        /// to each tool's GeometryFile to build the profile path, and an extension equal to .dxf,
        /// ignoring case, makes profiles of metric tools scale by 1/25.4.
        /// </summary>
        private readonly string antiCollisionFileExt;
        /// <summary>
        /// True reads profiles straight from the file with ToolProfileImporter.ImportFromFile;
        /// false opens the file in Mastercam and reads the profile from layer 1.
        /// </summary>
        private readonly bool directFromFile;
        /// <summary>
        /// When not null or empty, the library is written here under the first JSON file's name
        /// with a .tooldb extension, and destinationFile is ignored.
        /// </summary>
        private readonly string destinationDirectory;
        /// <summary>
        /// Full library path, used only when destinationDirectory is null or empty.
        /// </summary>
        private readonly string destinationFile;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Leaves antiCollisionFileExt null and directFromFile false, so tools built through this
        /// constructor get no profile from a file. A null logger throws when its status is read.
        /// </summary>
        public MyJsonImport(ILogger logger, string destinationDirectory, string destinationFile)
        {
            // The logger has to be running before construction, because every step logs
            // through it.
            if (logger.GetLogStatus() != LogStatus.RUNNING) throw new ArgumentException("Log must be in progress.");

            this.logger = logger;
            this.destinationDirectory = destinationDirectory;
            this.destinationFile = destinationFile;
        }

        /// <summary>
        /// Chains to the three-argument constructor first, so the logger check runs before the
        /// profile settings are stored.
        /// </summary>
        public MyJsonImport(ILogger logger, string antiCollisionFileExt, bool directFromFile, string destinationDirectory, string destinationFile) : this(logger, destinationDirectory, destinationFile)
        {
            this.antiCollisionFileExt = antiCollisionFileExt;
            this.directFromFile = directFromFile;
        }

        #endregion Constructors

        #region Methods

        // Main import method
        public Result ImportJson(IList<string> jsonFiles, List<CSMastercamAssembly.MastercamAssembly> assemblies)
        {
            // Any exception thrown below, including one from the path building or the CSV check,
            // is turned into a failed Result carrying only the exception message.
            try
            {
                System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();

                stopWatch.Reset();
                stopWatch.Start();

                logger.LogInformation("Begin import of files");

                // All JSON files go into one library named after the first file only. For example,
                // a.json and b.json with a destination directory set give a.tooldb in that
                // directory. With an empty list FirstOrDefault yields null, Path.Combine throws on
                // it and the catch below returns the failure.
                string resultFilePath = "";
                if (!string.IsNullOrEmpty(destinationDirectory))
                    resultFilePath = Path.Combine(destinationDirectory, Path.GetFileName(Path.ChangeExtension(jsonFiles.FirstOrDefault(), ".tooldb")));
                else resultFilePath = destinationFile;

                // PromptOverwrite answers Overwrite, so an existing file at this path is kept and
                // opened later, and the new tools are added to its contents. File.Delete only runs
                // for a No answer.
                DialogReturnType dr = PromptOverwrite(resultFilePath, logger);
                if (dr == DialogReturnType.No)
                {
                    File.Delete(resultFilePath);
                }
                // A failure here can also mean that the library was written and closed but some
                // JSON file or the converter reported errors.
                var result = ConvertAndAdjustJsonTools(jsonFiles, resultFilePath, assemblies);

                // On failure the profile comparison and the timing log are skipped.
                if (result.IsFailure)
                {
                    return Result.Fail(result.Error);
                }

                if (antiCollisionFileExt != null)
                {
                    foreach (string jsonFile in jsonFiles)
                    {
                        // The second argument is a CSV path in the parent of the JSON file's
                        // folder, named after the JSON file plus the current time as a Windows
                        // file time, so repeated runs do not reuse a name. Every call is passed
                        // the same combined library path.
                        ToolProfileChecker.CompareToolProfileVsParametric(resultFilePath, Path.GetDirectoryName(jsonFile) + $"\\..\\{Path.GetFileNameWithoutExtension(jsonFile)}_{DateTime.Now.ToFileTime()}.csv");
                    }
                }

                stopWatch.Stop();
                // TotalMinutes is fractional, so 90 seconds logs as 1.5 minutes.
                logger.LogInformation($"Finished importing files in {stopWatch.Elapsed.TotalMinutes} minutes");

                return Result.Ok();
            }
            catch (Exception ex)
            {
                return Result.Fail(ex.Message);
            }
        }

        /// <summary>
        /// Returns Overwrite for any path and logger; neither argument is read.
        /// </summary>
        internal static DialogReturnType PromptOverwrite(string resultFilePath, ILogger logger)
        {
            return DialogReturnType.Overwrite;
        }

        /// <summary>
        /// Errors from single JSON files are collected in errorMessages and do not stop the others.
        /// Any exception after that point, such as a STEP holder that fails to import, ends the
        /// whole method, and the catch closes the library when it was created.
        /// </summary>
        private Result ConvertAndAdjustJsonTools(IList<string> jsonFiles, string tooldbFile, List<CSMastercamAssembly.MastercamAssembly> assemblies = null)
        {
            // Passed to each converter, which may add its own messages; at the end a non-empty
            // list makes the result a failure.
            List<string> errorMessages = new List<string>();
            // Declared outside the try so the catch can close a library that was already created.
            Cnc.Tool.Interop.ToolLibrarySystem toolLibrary = null;
            try
            {
                List<Cnc.Tool.Interop.TlToolMill> jsonTools = new List<Cnc.Tool.Interop.TlToolMill>();
                foreach (string jsonFile in jsonFiles)
                {
                    try
                    {
                        TooldbJsonConverter converter = new TooldbJsonConverter(logger);
                        List<Cnc.Tool.Interop.TlToolMill> converted = converter.ImportJson(jsonFile, errorMessages);

                        jsonTools.AddRange(converted);

                        logger.LogInformation($"Number of tools to process: {converted.Count}");
                    }
                    catch (Exception ex)
                    {
                        // A file that throws adds no tools; its message is logged at information
                        // level and kept for the final result, with a trailing line break.
                        logger.LogInformation(ex.Message);
                        errorMessages.Add(ex.Message + "\r\n");
                    }
                }

                // adjust the toolnumbers and add them to the library
                var adjustedTools = new List<Cnc.Tool.Interop.TlObject>();
                // Filled only to count the mill tools already in the library for numbering.
                List<Cnc.Tool.Interop.TlToolMill> existingTools = new List<Cnc.Tool.Interop.TlToolMill>();
                toolLibrary = new Cnc.Tool.Interop.ToolLibrarySystem();
                toolLibrary.OpenLibrary(tooldbFile, false);
                toolLibrary.GetAllTlToolMills(existingTools);

                // Example: 3 existing mill tools give 4, 5, 6 and so on for the new tools, and
                // assemblies continue after the last tool.
                int toolNumber = ToolNumberStart + existingTools.Count;

                foreach (var tool in jsonTools)
                {
                    // AdjustTool changes and returns the same tool object, so the profile work
                    // below on tool also affects what is added to adjustedTools.
                    var adjustedTool = AdjustTool(tool, toolNumber);
                    if (antiCollisionFileExt != null)
                    {
                        // Profile files are looked up in the folder of the first JSON file for
                        // every tool. Example: GeometryFile T1 with extension .dxf gives T1.dxf in
                        // that folder.
                        string filepath = Path.GetDirectoryName(jsonFiles[0]) + "\\" + tool.GeometryFile + antiCollisionFileExt;
                        // GeometryFile is cleared before the import, whether or not a profile is
                        // then found.
                        tool.GeometryFile = "";
                        // A missing file, a failed import or a failed transform returns a failure.
                        // The tool then keeps its parametric display and nothing is added to
                        // errorMessages, so it does not fail the import. A profile that fails
                        // validation returns Ok and is cleared inside ValidateAndAssignProfile.
                        if (ImportProfile(filepath, tool).IsFailure)
                        {//Assign the default profile to tools without a profile
                            ClearToolProfile(tool);
                        }
                    }
                    adjustedTools.Add(adjustedTool);
                    toolNumber += 1;
                }

                // add the assemblies
                if (assemblies != null)
                {
                    // For each assembly group every holder is built first, so the bill-of-material
                    // entries below can find them in hldrs.
                    foreach (var assembly in assemblies)
                    {
                        // Holds the holders built for this group only; bill-of-material lookups
                        // never see holders from other groups.
                        var hldrs = new List<Cnc.Tool.Interop.TlHolder>();

                        foreach (var holder in assembly.Holders)
                        {
                            // STEP paths are relative to the folder of the first JSON file.
                            var holderfile = Path.GetDirectoryName(jsonFiles.FirstOrDefault()) + "\\" + holder.StepFile;
                            // Throws IOException when the STEP import fails, which aborts the
                            // whole import through the outer catch.
                            var h = CreateHolderFromStep(holderfile);
                            h.Name = holder.HolderName;
                            h.CatalogID = holder.CatalogID;
                            h.Description = holder.Description;
                            if (!string.IsNullOrEmpty(holder.ManufacturerName))
                            {
                                // A fresh manufacturer object is resolved. A name that exactly
                                // matches a table code becomes the full name with its id; any
                                // other name is kept and given the default id.
                                h.Manufacturer = GetManufacturerByJ3(new Cnc.Tool.Interop.TlManufacturer() { Name = holder.ManufacturerName });
                            }
                            h.UpperConnectionSize = holder.UpperConnectionSize;
                            // Connection type text is matched ignoring case; unknown or null upper
                            // types become None and unknown or null lower types become ID.
                            h.UpperConnectionType = getUpperConnectionTypeEnumByCCT(holder.UpperConnectionType);
                            h.LowerConnectionSize = holder.LowerConnectionSize;
                            h.LowerConnectionType = getLowerConnectionTypeEnumByCCT(holder.LowerConnectionType);
                            h.IsMetric = holder.IsMetric;
                            h.ThruCoolant = holder.ThruCoolant;
                            // Each holder goes both into the list written to the library and into
                            // hldrs for matching.
                            adjustedTools.Add(h);
                            hldrs.Add(h);
                        }

                        // Assemblies with a null or empty bill of materials are skipped and take
                        // no tool number.
                        foreach (var defltassembly in assembly.Assemblies.Where(c => c.BOM != null && c.BOM.Count > 0))
                        {
                            Cnc.Tool.Interop.TlAssembly newAssembly = new Cnc.Tool.Interop.TlAssembly();

                            newAssembly.Name = defltassembly.AssemblyName;
                            // Assembly numbers continue from the tool numbers, and the counter
                            // keeps running across groups.
                            newAssembly.ToolNumber = toolNumber;
                            toolNumber += 1;
                            newAssembly.SetAsDefaultAssembly(false);


                            // add maintool
                            var maintoolitem = defltassembly.BOM.OrderBy(c => c.Position).LastOrDefault();

                            // The bill-of-material entry with the highest Position is the main
                            // tool. With equal positions the last one in original order wins,
                            // because OrderBy keeps that order.
                            Cnc.Tool.Interop.TlToolMill maintool = null;
                            if (maintoolitem != null)
                            {
                                // The entry may carry either a short code or a full name.
                                // AdjustTool has replaced matched codes with full names, so both
                                // the raw text and its table name are compared.
                                var fullname = getManufacturerNameByShortName(maintoolitem.ManufacturerName);
                                // Searched among the imported tools of every JSON file; OfType
                                // skips the holders in the list, and the first match wins.
                                maintool = adjustedTools.OfType<Cnc.Tool.Interop.TlToolMill>().FirstOrDefault(c =>
                                    c.Name == maintoolitem.Name && (c.Manufacturer?.Name == maintoolitem.ManufacturerName || c.Manufacturer?.Name == fullname)
                                );
                                if (maintool != null)
                                {
                                    // The assembly gets a clone with reset IDs rather than the
                                    // object that goes into the library list. If no tool matches,
                                    // the assembly has no main tool and no error is recorded.
                                    Cnc.Tool.Interop.TlToolMill maintoolClone = maintool.Clone();
                                    maintoolClone.ResetIDs();
                                    newAssembly.MainTool = maintoolClone;
                                    if (maintoolitem.Projection.HasValue)
                                        newAssembly.UpdateToolProjection(maintoolitem.Projection.Value, true);
                                }
                            }

                            // add holder
                            var holderBOMS = defltassembly.BOM.Where(c => c.JSON == false).OrderBy(c => c.Position).ToList(); //ToolAssembly does not need to have a holder

                            // Entries not flagged JSON are holders, sorted by Position, and an
                            // assembly with none gets no holder. One holder is used directly; two
                            // or more are chained into a composite.
                            if (holderBOMS.Count == 1)
                            { // only one holder for this tool-assembly
                                var fullname = getManufacturerNameByShortName(holderBOMS[0].ManufacturerName);
                                var holder = hldrs.FirstOrDefault(c =>
                                    c.Name == holderBOMS[0].Name && (c.Manufacturer?.Name == holderBOMS[0].ManufacturerName || c.Manufacturer?.Name == fullname)
                                );
                                // An entry whose holder is not found leaves the assembly without a
                                // holder and records no error.
                                if (holder != null)
                                {
                                    Cnc.Tool.Interop.TlHolder holderClone = holder.Clone();
                                    holderClone.ResetIDs();
                                    // Holder length comes from the entry's OverallLength when
                                    // present, otherwise from the sum of the clone's segment
                                    // heights.
                                    double currholderlength = 0;

                                    if (holderBOMS[0].OverallLength.HasValue)
                                        currholderlength = (double)holderBOMS[0].OverallLength;
                                    else currholderlength = getHolderlength(holderClone);

                                    // A projection shorter than the holder trims the excess from
                                    // the start of the segment list. Example: length 100 and
                                    // projection 60 remove the first 40 units, and 60 becomes the
                                    // length used below.
                                    if (holderBOMS[0].Projection.HasValue && currholderlength > holderBOMS[0].Projection)
                                    {
                                        RemoveSegmentsForNonprotrudingPart(holderClone, currholderlength - (double)holderBOMS[0].Projection);
                                        currholderlength = (double)holderBOMS[0].Projection;
                                    }
                                    // RemoveLength then trims the end of the list: length 60 with
                                    // RemoveLength 20 keeps the first 40 units. It is skipped when
                                    // RemoveLength is not below the current length.
                                    if (holderBOMS[0].RemoveLength.HasValue && currholderlength > holderBOMS[0].RemoveLength)
                                    {
                                        RemoveSegmentsAtWorkpieceSide(holderClone, (double)holderBOMS[0].RemoveLength, currholderlength);
                                    }
                                    newAssembly.MainHolder = holderClone;
                                }
                            }
                            else if (holderBOMS.Count > 1)
                            {
                                // Holders are chained in Position order, each one attached to the
                                // clone before it.
                                Cnc.Tool.Interop.TlHolderComposite composite = new Cnc.Tool.Interop.TlHolderComposite();
                                // Clone of the last holder that was found. It stays null until one
                                // is found, so a missing first holder makes the next found one the
                                // start of the chain.
                                Cnc.Tool.Interop.TlHolder predecessor = null;
                                for (int i = 0; i < holderBOMS.Count; i++)
                                {
                                    var holderBOM = holderBOMS[i];

                                    CSMastercamAssembly.MastercamAssembly.MCBOM successor = null;
                                    // The next holder entry, used only to compute this holder's z
                                    // offset.
                                    if (i + 1 < holderBOMS.Count()) successor = holderBOMS[i + 1];

                                    var fullname = getManufacturerNameByShortName(holderBOM.ManufacturerName);
                                    var holder = hldrs.FirstOrDefault(c =>
                                        c.Name == holderBOM.Name && (c.Manufacturer?.Name == holderBOM.ManufacturerName || c.Manufacturer?.Name == fullname)
                                    );
                                    if (holder != null)
                                    {
                                        Cnc.Tool.Interop.TlHolder holderClone = holder.Clone();
                                        holderClone.ResetIDs();
                                        double currholderlength = 0;
                                        if (holderBOM.OverallLength.HasValue)
                                            currholderlength = (double)holderBOM.OverallLength;
                                        else currholderlength = getHolderlength(holderClone);


                                        // Projection trims only the start of the chain; later
                                        // holders keep their full length on that side.
                                        if (holderBOM.Projection.HasValue && predecessor is null)
                                        {
                                            if (currholderlength > holderBOM.Projection)
                                            {
                                                RemoveSegmentsForNonprotrudingPart(holderClone, currholderlength - (double)holderBOM.Projection);
                                                currholderlength = (double)holderBOM.Projection;
                                            }
                                        }
                                        // RemoveLength is applied to every holder in the chain.
                                        if (holderBOM.RemoveLength.HasValue && currholderlength > holderBOM.RemoveLength)
                                        {
                                            RemoveSegmentsAtWorkpieceSide(holderClone, (double)holderBOM.RemoveLength, currholderlength);
                                        }


                                        // The parent is the previous holder's ID; the start of the
                                        // chain gets a new random Guid.
                                        Guid? parentGuid = predecessor?.GetID();
                                        if (!parentGuid.HasValue) parentGuid = Guid.NewGuid(); //Set to random Guid if no predecessor

                                        // The same new matrix object is passed for all three
                                        // transform arguments, and zTrans is the only offset
                                        // computed here.
                                        Cnc.Tool.Interop.TransformationMatrix trans = new Cnc.Tool.Interop.TransformationMatrix();
                                        double zTrans = 0;
                                        // The offset comes from the successor: its length minus
                                        // its projection, rounded to 4 decimals. Example:
                                        // successor length 80 and projection 55 give 25. It stays
                                        // 0 when this entry has no projection, the successor is
                                        // not found, or the successor has no projection, because
                                        // comparing with a null nullable is false.
                                        if (holderBOM.Projection != null && successor != null)
                                        {
                                            var fullnameSuc = getManufacturerNameByShortName(successor.ManufacturerName);
                                            var holderSuc = hldrs.FirstOrDefault(c =>
                                                c.Name == successor.Name && (c.Manufacturer?.Name == successor.ManufacturerName || c.Manufacturer?.Name == fullnameSuc)
                                            );
                                            if (holderSuc != null)
                                            {
                                                // The successor's length is read from its untrimmed
                                                // holder in hldrs, not from a clone.
                                                // currholderlength is reused here because this
                                                // holder's own length is no longer needed.
                                                currholderlength = 0;
                                                if (successor.OverallLength.HasValue)
                                                    currholderlength = (double)successor.OverallLength;
                                                else currholderlength = getHolderlength(holderSuc);

                                                if (currholderlength > successor.Projection)
                                                {
                                                    zTrans = Math.Round(currholderlength - (double)successor.Projection, 4);
                                                }
                                            }
                                        }
                                        // The composite links the clone to parentGuid with the
                                        // computed z offset.
                                        composite.AddHolder(parentGuid.Value, holderClone, trans, trans, trans, zTrans);

                                        // Only found holders become predecessors, so a missing
                                        // entry is skipped and the next one links to the last
                                        // holder that was found.
                                        predecessor = holderClone; //keep Predecessor for next itaration, null if this was the first
                                    }
                                }
                                // Set even when no entry matched, leaving an empty composite.
                                newAssembly.MainHolder = composite;
                            }

                            newAssembly.SetAsDefaultAssembly(false);
                            // Assemblies are added to the library right away, before the tools and
                            // holders they were cloned from are added below.
                            toolLibrary.Add(newAssembly);
                        }
                    }
                }

                // All tools and holders go in with one call, then the library is closed before the
                // error list is checked.
                toolLibrary.Add(adjustedTools);
                toolLibrary.CloseLibrary();

                // Any collected message fails the result, though the library is already written
                // and closed.
                string errorString = string.Join("\r\n", errorMessages);
                if (string.IsNullOrEmpty(errorString))
                    return Result.Ok();
                else
                    return Result.Fail("Errors occured during import: " + errorString);
            }
            catch (Exception ex)
            {
                // A library that was opened is closed on failure too.
                toolLibrary?.CloseLibrary();
                // The failure text includes the stack trace and any per-file errors gathered so
                // far.
                return Result.Fail(ex.Message + "\r\n" + ex.StackTrace + " \r\n Further errors: " + string.Join("\r\n", errorMessages));
            }
        }

        /// <summary>
        /// Sum of the segment heights, for example 30 + 50 + 40 = 120. Returns 0 for a holder with
        /// no segments and also when reading the segments throws.
        /// </summary>
        private double getHolderlength(Cnc.Tool.Interop.TlHolder hl)
        {
            try
            {
                if (hl.GetSegments().Count == 0) return 0;
                else return hl.GetSegments().Sum(c => c.m_Height);
            }
            catch (Exception ex) { return 0; }
        }

        private Cnc.Tool.Interop.LowerConnectionType getLowerConnectionTypeEnumByCCT(string lowerConnectionType)
        {
            // Matched ignoring case; null and unrecognised text fall back to ID.
            switch (lowerConnectionType?.ToLower())
            {
                case "id": return Cnc.Tool.Interop.LowerConnectionType.ID;
                case "od": return Cnc.Tool.Interop.LowerConnectionType.OD;
                case "chuck": return Cnc.Tool.Interop.LowerConnectionType.Chuck;
                case "er": return Cnc.Tool.Interop.LowerConnectionType.ER;
                case "da": return Cnc.Tool.Interop.LowerConnectionType.DA;
                case "syoz": return Cnc.Tool.Interop.LowerConnectionType.SYOZ;
                case "eoc": return Cnc.Tool.Interop.LowerConnectionType.EOC;
                default:
                    return Cnc.Tool.Interop.LowerConnectionType.ID;
            }
        }

        private Cnc.Tool.Interop.UpperConnectionType getUpperConnectionTypeEnumByCCT(string upperConnectionType)
        {
            // Matched ignoring case; null and unrecognised text give None.
            switch (upperConnectionType?.ToLower())
            {
                case "bt": return Cnc.Tool.Interop.UpperConnectionType.BT;
                case "dv": return Cnc.Tool.Interop.UpperConnectionType.DV;
                case "cat": return Cnc.Tool.Interop.UpperConnectionType.CAT;
                case "iso": return Cnc.Tool.Interop.UpperConnectionType.ISO;
                case "hsk": return Cnc.Tool.Interop.UpperConnectionType.HSK;
                case "capto": return Cnc.Tool.Interop.UpperConnectionType.Capto;
                case "od": return Cnc.Tool.Interop.UpperConnectionType.OD;
                case "km": return Cnc.Tool.Interop.UpperConnectionType.KM;
                default:
                    return Cnc.Tool.Interop.UpperConnectionType.None;
            }
        }

        /// <summary>
        /// Removes the given length from the start of the segment list; the parameter named
        /// projection is that length, not the projection that remains. Segments wholly before the
        /// cut are dropped. The one that straddles it is replaced by a new segment with its widths
        /// and only the part after the cut, and the rest are kept. Example: heights 30, 50, 40 with
        /// a cut of 40 give 40, 40, total 80. A segment ending exactly at the cut is dropped, and a
        /// cut of 0 or less keeps every segment.
        /// </summary>
        private void RemoveSegmentsForNonprotrudingPart(Cnc.Tool.Interop.TlHolder holder, double projection)
        {
            List<Cnc.Tool.Interop.TlHolderSegment> segments = holder.GetSegments();
            List<Cnc.Tool.Interop.TlHolderSegment> newSegments = new List<Cnc.Tool.Interop.TlHolderSegment>();

            double currProjection = 0;
            foreach (var item in segments)
            {
                if (currProjection >= projection)
                {
                    newSegments.Add(item);
                }
                if (currProjection < projection && (currProjection + item.m_Height) > projection)
                {
                    Cnc.Tool.Interop.TlHolderSegment newItem = new Cnc.Tool.Interop.TlHolderSegment();
                    // Remaining part of the straddling segment: 50 - (40 - 30) = 40 in the example
                    // above.
                    newItem.m_Height = item.m_Height - (projection - currProjection);
                    newItem.m_BottomWidth = item.m_BottomWidth;
                    newItem.m_TopWidth = item.m_TopWidth;
                    newSegments.Add(newItem);
                }
                currProjection += item.m_Height;
            }
            holder.SetSegments(newSegments);
        }

        /// <summary>
        /// Keeps segments from the start of the list up to holderlength minus removelength and
        /// drops the rest. For example, heights 30, 50, 40 with holderlength 120 and removelength
        /// 50 keep 30 and 40 of the 50, because the cut lands at 70.
        /// </summary>
        private void RemoveSegmentsAtWorkpieceSide(Cnc.Tool.Interop.TlHolder holder, double removelength, double holderlength)
        {
            List<Cnc.Tool.Interop.TlHolderSegment> segments = holder.GetSegments();
            List<Cnc.Tool.Interop.TlHolderSegment> newSegments = new List<Cnc.Tool.Interop.TlHolderSegment>();

            double currOverhang = 0;
            // Length kept from the start. When removelength is not smaller than holderlength this
            // is 0 or less; the first segment then only triggers the break, and the holder ends up
            // with no segments.
            double maxOverhang = holderlength - removelength;
            foreach (var item in segments)
            {
                // Of the segment that straddles maxOverhang only the part before it is kept.
                if (currOverhang < maxOverhang && (currOverhang + item.m_Height) > maxOverhang)
                {
                    Cnc.Tool.Interop.TlHolderSegment newItem = new Cnc.Tool.Interop.TlHolderSegment();
                    // Shortened to end exactly at maxOverhang; the break below then stops the
                    // loop.
                    newItem.m_Height = maxOverhang - currOverhang;
                    newItem.m_BottomWidth = item.m_BottomWidth;
                    newItem.m_TopWidth = item.m_TopWidth;
                    newSegments.Add(newItem);
                }
                else if (currOverhang < maxOverhang)
                {
                    newSegments.Add(item);
                }
                currOverhang += item.m_Height;
                // Stops once the kept length is reached. A segment ending exactly at maxOverhang
                // was already kept whole by the branch above.
                if (currOverhang >= maxOverhang)
                {
                    break;
                }
            }
            holder.SetSegments(newSegments);
        }

        //Adjust toolnumber and assign holders if there are any.
        private Cnc.Tool.Interop.TlObject AdjustTool(Cnc.Tool.Interop.TlToolMill tool, int toolNumber)
        {
            // Overwrites any number the converter set.
            tool.ToolNumber = toolNumber;

            // Tools without a manufacturer name keep their manufacturer object as it is. Others
            // are resolved through the table, which changes that object in place.
            if (!string.IsNullOrEmpty(tool.Manufacturer?.Name))
            {
                tool.Manufacturer = GetManufacturerByJ3(tool.Manufacturer);
            }
            return tool;
        }

        private string getManufacturerNameByShortName(string name)
        {
            // name must not be null, since it is upper-cased before the lookup. Matching ignores
            // case, so a lower-case code finds its upper-case key; unknown text, including
            // "default", is returned unchanged.
            if (manufacturerData.ContainsKey(name.ToUpper()))
            {
                Dictionary<string, string> values = manufacturerData[name.ToUpper()];
                if (values.ContainsKey("name")) return values["name"];
            }
            return name;
        }

        private Cnc.Tool.Interop.TlManufacturer GetManufacturerByJ3(Cnc.Tool.Interop.TlManufacturer manufacturer)
        {
            // A null manufacturer or a null name is returned untouched.
            if (manufacturer?.Name == null) return manufacturer;

            // The lookup is case sensitive, so only exact upper-case codes match.
            if (manufacturerData.TryGetValue(manufacturer.Name, out var data))
            {
                if (data.TryGetValue("id", out var id) && data.TryGetValue("name", out var name))
                {
                    // Guid.Parse accepts the table's braced forms in upper or lower case. The
                    // object passed in is changed and also returned.
                    manufacturer.SetID(Guid.Parse(id));
                    manufacturer.Name = name;
                }
                else
                {
                    // Reached only if an entry lacked id or name; the name is then left as it was.
                    manufacturer.SetID(Guid.Parse(manufacturerData["default"]["id"]));
                }
            }
            else
            {
                // Unknown names keep their text and get the default entry's id.
                manufacturer.SetID(Guid.Parse(manufacturerData["default"]["id"]));
            }
            return manufacturer;
        }

        //Checks the profile.
        private Result ImportProfile(string filepath, Cnc.Tool.Interop.TlToolMill tool)
        {
            ClearToolProfile(tool); // Just make sure there is no other profile in the tool
            // A missing file logs an error and fails; the caller then clears the profile again and
            // keeps the tool parametric.
            if (File.Exists(filepath))
            {
                double factor = 1.0;
                // The extension check ignores case. DXF profiles of metric tools are scaled by
                // 1/25.4, about 0.03937, and inch tools by 1; other formats are always read at
                // scale 1.
                if (Path.GetExtension(filepath).ToUpper() == ".DXF")
                {
                    factor = tool.IsMetric ? (1 / 25.4) : 1.0;
                }
                // A failed import or failed transform is passed on as a failure, while a profile
                // that fails validation comes back as success.
                var result = ImportProfileResult(filepath, factor);

                if (result.IsFailure)
                {
                    return Result.Fail(result.Error);
                }
                var validatedResult = ValidateAndAssignProfile(result.Value, tool);
                if (validatedResult.IsFailure)
                {
                    return Result.Fail(validatedResult.Error);
                }
                return Result.Ok();
            }
            else
            {
                logger.LogError("Anti-collision model file of tool " + tool.MfgToolCode + " not found");
                return Result.Fail("Anti-collision model file of tool " + tool.MfgToolCode + " not found");
            }
        }

        /// <summary>
        /// Imports the profile from either Mastercam or DXF file. This does not attach to the tool. Use ValidateAndAssignProfile.
        /// </summary>
        private Result<Cnc.Tool.Interop.TlProfileResult> ImportProfileResult(string filepath, double scaleFactor)
        {
            try
            {
                Cnc.Tool.Interop.TlProfileResult profileResult;
                if (directFromFile)
                {
                    profileResult = Cnc.Tool.Interop.ToolProfileImporter.ImportFromFile(filepath, scaleFactor, true);
                }
                else
                {
                    // Otherwise the file is opened in Mastercam, the profile is taken from layer 1
                    // with the same scale factor, and TranslateToYZero is applied to it; the
                    // direct branch does not apply it.
                    FileManager.Open(false, filepath, false);
                    profileResult = Cnc.Tool.Interop.ToolProfileImporter.ImportFromLayer(1, scaleFactor);
                    profileResult.profile.TranslateToYZero();
                }
                return Result.Ok(profileResult);
            }
            catch (Exception e)
            {
                // Any exception from either import path becomes a failed Result with its message.
                return Result.Fail<Cnc.Tool.Interop.TlProfileResult>(e.Message);
            }
        }

        /// <summary>
        /// Validates the profile results and assigns that result to a given tool upon validation success. Profile will be cleared from tool upon validation failure.
        /// </summary>
        private Result ValidateAndAssignProfile(Cnc.Tool.Interop.TlProfileResult profileResult, Cnc.Tool.Interop.TlToolMill tool)
        {
            // Both the importer's result code and the quadrant check must pass before the profile
            // is assigned.
            if (profileResult.resultCode == Cnc.Tool.Interop.TlProfileResultCode.Success && profileResult.profile.ValidateProfileQuadrant())
            {               
                // Only form mills with one manufacturer ID are changed; other profiles pass
                // through as they are.
                var transformedResult = TransformProfile(tool, profileResult);
                if (transformedResult.IsFailure)
                {
                    // A transform failure is returned without clearing here; the caller in
                    // ConvertAndAdjustJsonTools then clears the tool's profile.
                    return Result.Fail(transformedResult.Error);
                }

                profileResult = transformedResult.Value;

                //Geometry file passed validation. Set tool to display type to custom and assign it's profile to the tool.
                tool.StoredProfile = profileResult.profile;

                // Custom display and IsCustom are set together here and reset together in
                // ClearToolProfile.
                tool.SetDisplayType(Cnc.Tool.Interop.TlDisplayType.Custom);
                tool.IsCustom = true;
                return Result.Ok();
            }
            else
            {
                // The log line names the tool number, which AdjustTool has already set, and the
                // importer's error message.
                logger.LogError($"T{tool.ToolNumber} profile failed validation: {profileResult.errorMessage} EDP:{tool.MfgToolCode}");
                ClearToolProfile(tool);
                return Result.Ok("Profile failed validation."); //Not returning a failure because we want the process to continue. If we fail, the application fails and the CCT tool is not imported.
            }
        }

        /// <summary>
        /// Clears tool from profile data and sets the IsCustom property to false;
        /// </summary>
        /// <param name="tool"></param>
        private void ClearToolProfile(Cnc.Tool.Interop.TlTool tool)
        {
            // StoredProfile must not be null here. The parametric display set next is the state a
            // tool falls back to whenever a profile cannot be used.
            tool.StoredProfile.ClearProfile();
            tool.SetDisplayType(Cnc.Tool.Interop.TlDisplayType.Parametric);
            tool.IsCustom = false;
        }

        /// <summary>
        /// Rebuilds the profile only for form mill tools whose manufacturer ID equals the fixed
        /// Guid below, shifting every segment by (0, -0.005) and passing each in turn to
        /// AddToTopOfProfile of a new profile. Any other tool gets the result back unchanged. A
        /// form mill with no manufacturer makes GetID throw, and the catch turns that into a
        /// failure.
        /// </summary>
        private static Result<Cnc.Tool.Interop.TlProfileResult> TransformProfile(Cnc.Tool.Interop.TlToolMill tool, Cnc.Tool.Interop.TlProfileResult profileResult)
        {
            try
            {
                // Form mill profiles of this manufacturer need a translation
                if (tool.GetMCToolType() == Cnc.Tool.Interop.MCToolType.FormMill && tool.Manufacturer.GetID() == Guid.Parse("{E4CA5347-033A-4961-949A-F10FFEAD1B94}"))
                {
                    Cnc.Tool.Interop.TlProfile profile = new Cnc.Tool.Interop.TlProfile();
                    foreach (Cnc.Tool.Interop.TlProfileSegment segment in profileResult.profile.GetProfileSegments())
                    {
                        segment.Translate(0, -0.005);
                        profile.AddToTopOfProfile(segment);
                    }
                    // The result object passed in is changed and then returned.
                    profileResult.profile = profile;
                }
                return Result.Ok(profileResult);
            }
            catch (Exception e)
            {
                return Result.Fail<Cnc.Tool.Interop.TlProfileResult>(e.Message);
            }
        }

        /// <summary>
        /// Use this code sample to return a Tool Library Interface TlHolder object created from a STEP file.
        /// It's assumed the STEP file has an associated profile at layer 1 for tool display.
        /// </summary>
        /// <param name="filePath">The path to the STEP file.</param>
        /// <returns>A TlHolder object that includes the graphics and profile from the CAD.</returns>
        public Cnc.Tool.Interop.TlHolder CreateHolderFromStep(string filePath)
        {
            // create a new holder
            Cnc.Tool.Interop.ITlAssemblyItemFactory assemblyItemFactory = Cnc.Tool.Interop.FactoryMethods.CreateITlAssemblyItemFactory();
            // The factory holder is then given the STEP file's profile and, when a graphics file
            // is written, its model data.
            Cnc.Tool.Interop.TlHolder holder = assemblyItemFactory.CreateMillHolder(true);

            // we'll store the graphics as a file on disk rather than using a stream in memory
            string tempFile = string.Empty;

            // import the STEP file
            Cnc.Tool.Interop.TlProfileResult profileResult = Cnc.Tool.Interop.ToolProfileImporter.ImportFromFile(filePath, 1, true, ref tempFile);
            // Checked in every build, so a holder never gets the profile of a failed import.
            System.Diagnostics.Debug.Assert(profileResult.resultCode == Cnc.Tool.Interop.TlProfileResultCode.Success, "Error result");
            // The exception propagates to the caller; in ConvertAndAdjustJsonTools it ends the
            // whole import, and the library is closed in its catch.
            if (profileResult.resultCode != Cnc.Tool.Interop.TlProfileResultCode.Success) throw new IOException($"The holder file {filePath} could not be imported: {profileResult.errorMessage}");

            // Scale 1 is used, so STEP holders are taken at their file units, unlike DXF tool
            // profiles.
            holder.StoredProfile = profileResult.profile;

            // The importer fills tempFile through the ref argument; when it stays empty the holder
            // has a profile but no model file.
            if (!string.IsNullOrEmpty(tempFile))
            {
                // we have a value from the location of the graphics file
                holder.ModelFile = new Cnc.Tool.Interop.TlGraphicsFile()
                {
                    FileData = File.ReadAllBytes(tempFile),
                    FileFormat = Cnc.Tool.Interop.TlGraphicsFileFormat.Step214
                };
                // The temporary file is deleted once its bytes are held in the holder; if reading
                // it throws, the file stays on disk.
                File.Delete(tempFile);
            }

            return holder;
        }

        // <summary>
        // Sets up a TlAssembly with a composite of multiple TlHolder objects
        // </summary>
        // <returns>A valid tooldb object.</returns>

        public Cnc.Tool.Interop.TlAssembly DemonstrateSettingUpMultipleAssemblyHolders()
        {
            // start out by creating a new assembly from the tool library so we don't clobber an existing one
            Cnc.Tool.Interop.ITlAssemblyFactory factory = Cnc.Tool.Interop.FactoryMethods.CreateITlAssemblyFactory();
            // Builds an end mill assembly whose holder is a composite of three factory holders,
            // chained with zero z offsets. It follows the pattern of the multi-holder branch of
            // ConvertAndAdjustJsonTools, where each holder's parent is the ID of the one before.
            Cnc.Tool.Interop.TlAssembly assembly = factory.Create(Cnc.Tool.Interop.MCToolType.EndMill, true);
            Cnc.Tool.Interop.ITlAssemblyItemFactory assemblyItemFactory = Cnc.Tool.Interop.FactoryMethods.CreateITlAssemblyItemFactory();
            Cnc.Tool.Interop.TlHolder firstHolder = assemblyItemFactory.CreateMillHolder(true);
            Cnc.Tool.Interop.TlHolder secondHolder = assemblyItemFactory.CreateMillHolder(true);
            Cnc.Tool.Interop.TlHolder thirdHolder = assemblyItemFactory.CreateMillHolder(true);
            Cnc.Tool.Interop.TlHolderComposite holderComposite = new Cnc.Tool.Interop.TlHolderComposite();

            // we're going to connect the holders to each other with no translation (all 0s)
            Cnc.Tool.Interop.TransformationMatrix noTransform = new Cnc.Tool.Interop.TransformationMatrix();
            // The first holder gets new Guid() as its parent; each later one is linked to the ID
            // of the holder before it.
            holderComposite.AddHolder(new Guid(), firstHolder, noTransform, noTransform, noTransform, 0);
            holderComposite.AddHolder(firstHolder.GetID(), secondHolder, noTransform, noTransform, noTransform, 0);
            holderComposite.AddHolder(secondHolder.GetID(), thirdHolder, noTransform, noTransform, noTransform, 0);
            assembly.MainHolder = holderComposite;

            // make this tool active in the library
            assembly.SetAsDefaultAssembly(false);

            // The assembly is returned without being added to any library.
            return assembly;
        }

        #endregion Methods
    }
}
