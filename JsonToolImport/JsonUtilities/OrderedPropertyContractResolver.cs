/*
 * Makes Json.NET write each object's properties sorted by name, so their order in the output does
 * not depend on the order in which the type declares them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JsonToolImport.JsonUtilities
{
    /// <summary>
    /// Writes the properties of each object in name order.
    /// </summary>
    public class OrderedPropertyContractResolver : DefaultContractResolver
    {
        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            // Ordinal comparison orders by character code, so uppercase comes before lowercase:
            // "MCToolType" sorts before "MfgToolCode" because 'C' is below 'f'.
            return base.CreateProperties(type, memberSerialization).OrderBy(p => p.PropertyName, StringComparer.Ordinal).ToList();
        }
    }
}
