using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Cnc.Tool.Interop;
using JsonToolImport.JsonUtilities;
using static JsonToolImport.JsonUtilities.FieldRemover;
using static JsonToolImport.Validation.ToolValidator;

namespace JsonToolImport
{
    public class TooldbJsonConverter
    {
        private readonly JsonSerializerSettings settings;
        private readonly Interfaces.ILogger logger;


        public TooldbJsonConverter(Interfaces.ILogger logger)
        {
            this.logger = logger;
            // All, not Objects, so the root list is written as an object with "$type", "$id" and
            // "$values", as ImportTooldb and Main's IsMastercamJson expect.
            settings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All,
                PreserveReferencesHandling = PreserveReferencesHandling.All,
                ContractResolver = new JsonUtilities.OrderedPropertyContractResolver(),
            };

        }

        /// <summary>
        /// Imports a Mastercam tooldb into json format
        /// </summary>
        /// <param name="library">The path to the tooldb file to import</param>
        /// <param name="essentialOnly">If true, only those pieces of information label as essential are included. If false, all available information is exported.</param>
        /// <returns>A string containg the tooldb contents in json format</returns>
        public string ImportTooldb(string library, bool essentialOnly = true)
        {
            var tls = new ToolLibrarySystem();

            // Returns null rather than throwing when the library cannot be opened.
            if (!tls.OpenLibrary(library, false))
                return null;

            List<TlToolMill> tools = new List<TlToolMill>();

            tls.GetAllTlToolMills(tools);

            // The tools are already copied into the list, so the library can be closed before
            // serialization.
            tls.CloseLibrary();

            // Renames in place before serializing, so the codes in the JSON match the keys of the
            // map.
            var toolMap = MapMcToolType(tools);
            // Set Serialize settings, get Json and parse into JObject
            string json = JsonConvert.SerializeObject(tools, Newtonsoft.Json.Formatting.Indented, settings);
            var jObject = JObject.Parse(json);

            // Remove TypeName and ID from root
            if (essentialOnly)
            {
                jObject.Property("$type")?.Remove();
                jObject.Property("$id")?.Remove();
            }
            // Iterate tools in json, Add ToolMcType and remove unwanted properties
            foreach (var token in jObject["$values"])
            {
                var jTool = (JObject)token;

                // The type is written as an int so it can be read back with ToObject<int> when
                // importing.
                jTool.Add("MCToolType",(int)toolMap[jTool["MfgToolCode"].ToString()]);

                // Remove unwanted fields
                if (essentialOnly)
                {
                    jTool.Property("$id")?.Remove();
                    jTool.Property("OldAggregateData")?.Remove();
                    jTool.Property("ToolMaterial")?.Remove();
                    jTool.Property("OpParams")?.Remove();
                    jTool.Property("LegacyHolderDiameter")?.Remove();
                    jTool.Property("LegacyHolderLength")?.Remove();
                    jTool.Property("TruePhysicalLength")?.Remove();
                    jTool.Property("IsAdjustedForStickout")?.Remove();
                    jTool.Property("IsScalable")?.Remove();
                    jTool.Property("IsAggregate")?.Remove();
                    jTool.Property("IsFBMTool")?.Remove();
                    jTool.Property("Chuck")?.Remove();
                    jTool.Property("AccessoryCollection")?.Remove();
                    jTool.Property("MachineGroup")?.Remove();
                    jTool.Property("GraphicsFileCollection")?.Remove();
                    jTool.Property("WorkpieceSideConnection")?.Remove();
                    jTool.Property("MachineSideConnection")?.Remove();
                    jTool.Property("StoredProfile")?.Remove();
                    jTool.Property("GaugeLength")?.Remove();
                    jTool.Property("GaugeDiameter")?.Remove();
                    jTool.Property("ToolTypeID")?.Remove();
                    jTool.Property("QuantityOnHand")?.Remove();
                    jTool.Property("ModelFile")?.Remove();
                    jTool.Property("GeometryFile")?.Remove();
                    jTool.Property("Location")?.Remove();
                    jTool.Property("CatalogID")?.Remove();
                    jTool.Property("Slot")?.Remove();
                    jTool.Property("RequiredPilotDiameter")?.Remove();
                    jTool.Property("WorkpieceSideConnectionMap")?.Remove();

                    // For nested tokens, need to select them first with SelectToken, otherwise Remove always returns null
                    RemoveFields(jTool.SelectToken("ToolGrade"), "$type", "Slot");
                    RemoveFields(jTool.SelectToken("Manufacturer"), "$type", "Slot");
                }
                // The whole document is re-serialized after every tool; only the final result is
                // returned. With no tools the unparsed indented JSON from above is returned, with
                // the root "$type" and "$id" left in place.
                json = jObject.ToString();
            }
            return json;
        }


        /// <summary>
        /// Deserializes a json file with tool information into a list of TlToolMill. 
        /// </summary>
        /// <param name="jsonFile">The path to the json file to import</param>
        /// <param name="errors">Returns a list of errors found in the file</param>
        /// <returns>A list of tools found in the file</returns>
        public List<TlToolMill> ImportJson(string jsonFile, List<string> errors)
        {
            ToolLibrarySystem tls = new ToolLibrarySystem();
            string json = File.ReadAllText(jsonFile);
            // Renames missing and duplicate codes in the text first, so every tool deserialized
            // below finds its own entry in the map by MfgToolCode.
            var toolMap = MapMcToolType(ref json);
            // IsMetric must come last so that it is set after every length property has been
            // assigned; moving it changes only this text, not how tools are serialized later.
            MoveIsMetricToolPropertyToLast(ref json);
            // Runs before deserialization because the settings honour "$type" on objects; any type
            // outside the tool assembly, primitives, string, decimal, arrays and
            // System.Collections.Generic generics over those stops the import with an exception.
            CheckTypeNames(json);
            var isMetric = MastercamSettings.IsMetric();
            // Deserialization runs with the system flag forced to inch, so values stored in the
            // file are read as written and not converted on the way in; the finally block puts
            // back the caller's setting even when deserialization throws.
            MastercamSettings.SetSysIsMetric(false);
            List<TlToolMill> tools;
            try
            {
                tools = JsonConvert.DeserializeObject<List<TlToolMill>>(json, settings);
            }
            finally
            {
                MastercamSettings.SetSysIsMetric(isMetric);
            }


            foreach (var tool in tools)
            {
                // MCToolType is kept in the dictionary rather than deserialized, and is set back
                // on each tool here by code.
                tool.SetMCToolType(toolMap[tool.MfgToolCode]);
                ValidateParametricDefinition(jsonFile, tool, errors);
            }
            return tools;
        }

        /// <summary>
        /// Standardizes MfgToolCodes to account for duplicates and tools without any defined MfgToolCode
        /// </summary>
        private void HandleMissingAndDuplicateMfgToolCodes(ref string json, bool removeDuplicates)
        {
            var jObject = JObject.Parse(json);
            var index = 0;

            // Handle any tools that don't have an MfgToolCode defined
            foreach (JToken token in jObject["$values"].Where(x => string.IsNullOrEmpty(x["MfgToolCode"].ToString())))
            {
                token["MfgToolCode"] = "unspecified " + ++index;
            }
            // Check if duplicate MfgToolCode exists and handle
            var found = new HashSet<string>();
            var dups = new List<JToken>();
            foreach (JToken jTool in jObject["$values"])
            {
                string tc = jTool["MfgToolCode"].ToString();
                if (found.Contains(tc))
                    dups.Add(jTool);
                else
                    found.Add(tc);
            }
            if (dups.Count > 0)
            {
                if (removeDuplicates)
                {
                    logger.LogInformation("Removing tools with duplicate MfgToolCode:");
                    dups.ForEach(x => logger.LogWarning($"Removing tool with duplicate MfgToolCode {x["MfgToolCode"]}"));
                    dups.ForEach(x => x.Remove());

                }
                else
                {
                    logger.LogInformation("Renaming MfgToolCode property on tools with duplicate MfgToolCode:");
                    var groups = dups.GroupBy(jToken => jToken["MfgToolCode"].ToString()).Select(g => new {MfgToolCode = g.Key, JTokens = g.Select(x => x)});
                    foreach (var group in groups)
                    {
                        logger.LogInformation($"Renaming MfgToolCode on tools with MfgToolCode = {group.MfgToolCode}, Count = {group.JTokens.Count()}");
                        // Numbering restarts for each code. Example: four tools coded "A" keep the
                        // first as "A" and rename the rest "A(1)", "A(2)", "A(3)".
                        index = 0;
                        foreach (var jToken in group.JTokens)
                        {
                            jToken["MfgToolCode"] = jToken["MfgToolCode"] + "(" + ++index + ")";
                        }
                    }

                }
            }
            // The text is rewritten in every case, so the "unspecified" renames from above are
            // kept even when there were no duplicates.
            json = jObject.ToString();
        }

        /// <summary>
        /// Ensures every type named in the json belongs to the tool library or is a basic collection or value of such types.
        /// </summary>
        private static void CheckTypeNames(string json)
        {
            foreach (var prop in JObject.Parse(json).DescendantsAndSelf().OfType<JProperty>().Where(p => p.Name == "$type"))
            {
                var typeName = prop.Value.ToString();
                if (!IsToolLibraryType(ResolveType(typeName)))
                    throw new JsonSerializationException($"Type '{typeName}' is not permitted in a tool library file.");
            }
        }

        private static Type ResolveType(string typeName)
        {
            var toolAssembly = typeof(TlToolMill).Assembly;
            var coreAssembly = typeof(object).Assembly;
            // Only the tool assembly and the core library can satisfy an assembly-qualified name;
            // any other assembly resolves to null, and throwOnError false makes an unknown name
            // yield null instead of throwing.
            return Type.GetType(typeName,
                name => name.Name == toolAssembly.GetName().Name ? toolAssembly
                      : name.Name == coreAssembly.GetName().Name ? coreAssembly
                      : null,
                null, false);
        }

        private static bool IsToolLibraryType(Type type)
        {
            if (type == null)
                return false;
            if (type.IsArray)
                return IsToolLibraryType(type.GetElementType());
            // Types from the tool assembly pass, but a generic one only if all its type arguments
            // pass too.
            if (type.Assembly == typeof(TlToolMill).Assembly)
                return !type.IsGenericType || type.GetGenericArguments().All(IsToolLibraryType);
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal))
                return true;
            // A generic from another namespace, or a non-generic type outside the tool assembly
            // that is not primitive, string or decimal, is rejected.
            return type.IsGenericType && type.Namespace == "System.Collections.Generic" && type.GetGenericArguments().All(IsToolLibraryType);
        }

        /// <summary>
        /// Moves the IsMetric property on tools and tool components to the last property. This is needed due to changes in the toolbase.json in version 2021. This requires the toolbase.json>metricproperties>tools>properties list to use the correct mm property for each tool and does not change the order of fields in the serialized tool. An alternative would be to change the order of the json field on Import and Export
        /// </summary>
        /// <param name="json"></param>
        private void MoveIsMetricToolPropertyToLast(ref string json)
        {
            var jRoot = JObject.Parse(json);
            foreach(var token in jRoot["$values"])
            {
                if (!(token is JContainer))
                { continue; }

                // Walks children from the end and stops at the first IsMetric found; if the tool
                // has none, the tool is left unchanged.
                foreach (var item in token.Children().Reverse())
                {


                    if (item is JProperty prop && prop.Name == "IsMetric")
                    {
                        item.Remove();
                        // After the Remove, Last is the old last property, so IsMetric lands at
                        // the end.
                        token.Last.AddAfterSelf(item);
                        break;
                    }
                }
            }
            json = jRoot.ToString();
        }

        /// <summary>
        /// Standardizes MfgToolCodes to account for duplicates and tools without any defined MfgToolCode
        /// </summary>
        private void HandleMissingAndDuplicateMfgToolCodes(List<TlToolMill> tools, bool removeDuplicates)
        {
            // Handle any tools that don't have an MfgToolCode defined
            var index = 0;
            foreach (TlToolMill tool in tools.Where(x => string.IsNullOrEmpty(x.MfgToolCode)))
            {
                tool.MfgToolCode = "unspecified " + ++index;
            }
            // Check if duplicate MfgToolCode exists and handle
            var found = new HashSet<string>();
            var dupToolList = new List<TlToolMill>();
            foreach (TlToolMill tool in tools)
            {
                if (found.Contains(tool.MfgToolCode))
                {
                    dupToolList.Add(tool);
                }
                else
                {
                    found.Add(tool.MfgToolCode);
                }
            }
            if (dupToolList.Count > 0)
            {
                if (removeDuplicates)
                {
                    logger.LogInformation("Removing tools with duplicate MfgToolCode:");
                    dupToolList.ForEach(x => logger.LogWarning("Removing tool with duplicate MfgToolCode " + x.MfgToolCode));
                    // Contains uses reference equality unless TlToolMill overrides Equals, so only
                    // the later duplicates themselves are removed.
                    tools.RemoveAll(x => dupToolList.Contains(x));

                }
                else
                {
                    logger.LogInformation("Renaming MfgToolCode property on tools with duplicate MfgToolCode:");
                    var groups = dupToolList.GroupBy(tool => tool.MfgToolCode).Select(g => new {MfgToolCode = g.Key, Tools = g.Select(x => x)});
                    foreach (var group in groups)
                    {
                        logger.LogInformation($"Renaming MfgToolCode on tools with MfgToolCode = {group.MfgToolCode}, Count = {group.Tools.Count()}");
                        index = 0;
                        foreach (var tool in group.Tools)
                        {
                            tool.MfgToolCode = tool.MfgToolCode + "(" + ++index + ")";
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Renames duplicates if exists and creates dictionary of MfgToolCode to MCToolType
        /// </summary>
        /// <param name="json">Tool assembly</param>
        /// <returns>Dictionary with MfgToolCode as key, MCToolType as value</returns>
        private Dictionary<string, MCToolType> MapMcToolType(ref string json)
        {
            HandleMissingAndDuplicateMfgToolCodes(ref json, false);

            var jObject = JObject.Parse(json);
            Dictionary<string, MCToolType> toolMap = null;
            try
            {
                // ToDictionary throws on a missing property or a repeated key; since duplicates
                // were renamed first, the error here is expected to come from a missing
                // MfgToolCode or MCToolType.
                toolMap = jObject["$values"].ToDictionary(x => x["MfgToolCode"].ToString(), x => (MCToolType)x["MCToolType"].ToObject<int>());

            } catch (Exception e)
            {
                logger.LogError("At least one component is missing one of the properties \"MfgToolCode\" or \"MCToolType\".");
                // Rethrowing with "throw e" resets the stack trace to this line.
                throw e;
            }

            return toolMap;
        }

        /// <summary>
        /// Renames duplicates if exists and creates dictionary of MfgToolCode to MCToolType
        /// </summary>
        /// <param name="tools">Tool assembly</param>
        /// <returns>Dictionary with MfgToolCode as key, MCToolType as value</returns>
        private Dictionary<string, MCToolType> MapMcToolType(List<TlToolMill> tools)
        {
            // Always renames, never removes, so no tool is lost before the map is built.
            HandleMissingAndDuplicateMfgToolCodes(tools, false); // Fixes no MfgToolCodes and duplicates
            return tools.ToDictionary(x => x.MfgToolCode, x => x.GetMCToolType());
        }
    }
}
