using Cnc.Tool.Interop;
using System.Collections.Generic;

namespace JsonToolImport.Validation
{
    public static class ToolValidator
    {
        /// <summary>
        /// Adds one message per broken rule of the tool's parametric definition.
        /// </summary>
        /// <param name="jsonFile">The file the tool was read from</param>
        /// <param name="tool">The tool to check</param>
        /// <param name="errors">Receives the messages</param>
        public static void ValidateParametricDefinition(string jsonFile, TlToolMill tool, List<string> errors)
        {
            string source = $"{jsonFile}, tool {tool.MfgToolCode}";
            if (tool.OverallDiameter <= 0)
            {
                errors.Add($"{source}: OverallDiameter must be greater than 0.");
            }
            if (tool.OverallLength <= 0)
            {
                errors.Add($"{source}: OverallLength must be greater than 0.");
            }
            if (tool.FluteLength <= 0 || tool.FluteLength > tool.OverallLength)
            {
                errors.Add($"{source}: FluteLength must be greater than 0 and not greater than OverallLength.");
            }
        }
    }
}
